/*
 * Renders a card with the responsible user's persona, or nothing when that user has no usable
 * name. OnParametersSet records the user's id, and ShouldRender lets a parameter-driven render
 * through only when that id differs from the one seen last time. As a result, changes to other
 * fields of a user with the same id are not redrawn.
 */
using System;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class ResponsibleComponent : ComponentBase
{
    [Parameter]
    public User Responsible
    {
        get => _responsible;
        // A null value is replaced by an empty User, so OnParametersSet can read UserId directly.
        init => _responsible = value ?? new User();
    }

    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    private User _responsible = new();
    /// <summary>
    /// This starts as Guid.Empty, so a first responsible whose UserId is also Guid.Empty leaves the
    /// render flag false.
    /// </summary>
    private Guid _previousResponsibleId;
    private bool _shouldRender;

    protected override void OnParametersSet()
    {
        _shouldRender = Responsible.UserId != _previousResponsibleId;

        _previousResponsibleId = Responsible.UserId;
    }

    protected override bool ShouldRender()
    {
        return _shouldRender;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A name that is null, empty or whitespace leaves the card out entirely, and the component
        // renders no markup.
        if (Responsible is null || string.IsNullOrWhiteSpace(Responsible.Name))
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-white rounded-lg overflow-hidden p-4 xl:p-8");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "font-bold mb-4 block");
        builder.AddContent(4, Localizer["Journal_Responsible"].Value);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "flex items-center space-x-4");
        builder.OpenComponent<PersonaComponent>(7);
        builder.AddComponentParameter(8, "User", Responsible);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
