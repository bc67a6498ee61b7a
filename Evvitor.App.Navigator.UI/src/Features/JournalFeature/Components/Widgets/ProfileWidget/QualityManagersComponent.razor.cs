/*
 * Renders a card listing the quality managers passed in, sorted by name and collapsed to the first
 * three until a show-more button expands it. Re-rendering is gated: OnParametersSet compares a
 * joined string of user ids with the one from its previous call, and ShouldRender returns the
 * resulting flag. The show-more click also raises that flag so the toggle gets drawn. Nothing is
 * rendered when the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class QualityManagersComponent : ComponentBase
{
    /// <summary>
    /// Collapsed size. With five managers the card shows the first three by name and offers the
    /// button; with exactly three it shows all of them and no button.
    /// </summary>
    const int MINIMUM_COUNT = 3;

    [Parameter]
    public IEnumerable<User> QualityManagers { get; init; } = [];

    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Sorting runs on every read, so the collapsed view holds the alphabetically first names
    /// rather than the first ones passed in.
    /// </summary>
    private IEnumerable<User> FilteredQualityManagers => !IsExpanded
        ? QualityManagers.OrderBy(x => x.Name).Take(MINIMUM_COUNT)
        : QualityManagers.OrderBy(x => x.Name);

    private bool HasShowMoreButton => QualityManagers.Count() > MINIMUM_COUNT;

    private bool IsExpanded { get; set; }

    private string _previousQualityManagerIds;
    private bool _shouldRender;

    protected override void OnParametersSet()
    {
        // Ids are joined in the order given, so the same managers in another order count as a
        // change. For example, ids A and B give "A;B" and then "B;A".
        var currentQualityManagerIds = string.Join(";", QualityManagers.Select(author => author.UserId));

        // The previous value starts as null, so the first call always sets the flag, even for an
        // empty list whose joined string is empty.
        _shouldRender = currentQualityManagerIds != _previousQualityManagerIds;

        _previousQualityManagerIds = currentQualityManagerIds;
    }

    protected override bool ShouldRender()
    {
        return _shouldRender;
    }

    private void ShowMoreClickHandler(bool isActive)
    {
        // Setting the flag lets the render that follows the event pass ShouldRender. The flag
        // stays true until the next OnParametersSet recomputes it.
        IsExpanded = isActive;
        _shouldRender = true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!QualityManagers.Any())
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-white rounded-lg overflow-hidden p-4 xl:p-8");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-center justify-between mb-4");
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "font-bold block");
        builder.AddContent(6, Localizer["Journal_QualityManagers"].Value);
        builder.CloseElement();
        if (HasShowMoreButton)
        {
            builder.OpenComponent<ShowMoreButton>(7);
            builder.AddComponentParameter(8, "IsActive", IsExpanded);
            builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<bool>(this, ShowMoreClickHandler));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "flex flex-col gap-2");
        foreach (var qualityManager in FilteredQualityManagers)
        {
            builder.OpenElement(12, "a");
            builder.AddAttribute(13, "class", "flex items-center space-x-4");
            builder.OpenComponent<PersonaComponent>(14);
            builder.AddComponentParameter(15, "User", qualityManager);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
