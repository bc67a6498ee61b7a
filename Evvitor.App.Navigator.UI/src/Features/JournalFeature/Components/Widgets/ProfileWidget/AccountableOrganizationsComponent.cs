/*
 * Renders a card that lists one global organization and several local ones, with a localized scope
 * label on each row, and renders nothing when both are empty. Local names are sorted and, while
 * collapsed, cut to the first three. A show-more button appears only when there are more than
 * three names, and it toggles the full list. One flag gates re-rendering: OnParametersSet sets it
 * by comparing the incoming values with those from the previous call, ShouldRender returns it, and
 * the button handler forces it true.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class AccountableOrganizationsComponent : ComponentBase
{
    /// <summary>
    /// Number of rows shown while collapsed, and the count that must be exceeded before the
    /// show-more button appears: 4 local names show a button, 3 do not.
    /// </summary>
    private const int MINIMUM_COUNT = 3;

    private string _previousGlobalOrganizationName = null!;
    private string _previousLocalOrganizationNames = null!;

    /// <summary>
    /// Once set true, it stays true until the next OnParametersSet, so any StateHasChanged in
    /// between also re-renders.
    /// </summary>
    private bool _shouldRender;

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter] public string GlobalOrganizationName { get; init; } = null!;

    [Parameter] public IEnumerable<string> LocalOrganizationNames { get; init; } = Enumerable.Empty<string>();

    /// <summary>
    /// Sorted on every read; with C, A, D, B and the list collapsed, the rows are A, B, C.
    /// </summary>
    private IEnumerable<string> FilteredLocalOrganizationNames => IsExpanded
        ? LocalOrganizationNames.OrderBy(x => x)
        : LocalOrganizationNames.OrderBy(x => x).Take(MINIMUM_COUNT);

    /// <summary>
    /// Tests the full count, not the filtered one, so the button stays while expanded and can
    /// collapse the list again.
    /// </summary>
    private bool HasShowMoreButton => LocalOrganizationNames.Count() > MINIMUM_COUNT;

    private bool IsExpanded { get; set; }

    /// <summary>
    /// Joins the local names with ';' (B, A becomes "B;A") and flags a render only if that string
    /// or the global name differs from the last call. Order counts: A, B after B, A re-renders even
    /// though the sorted display is the same. The joined string is never null and the stored field
    /// starts null, so the first call always flags a change.
    /// </summary>
    protected override void OnParametersSet()
    {
        var localOrganizationNames = string.Join(";", LocalOrganizationNames);

        _shouldRender = GlobalOrganizationName != _previousGlobalOrganizationName ||
                        localOrganizationNames != _previousLocalOrganizationNames;

        _previousGlobalOrganizationName = GlobalOrganizationName;
        _previousLocalOrganizationNames = localOrganizationNames;
    }

    protected override bool ShouldRender()
    {
        return _shouldRender;
    }

    /// <summary>
    /// The callback is created with this component as receiver, so Blazor calls StateHasChanged
    /// after it runs. No parameter changed, so forcing the flag here is what lets that render pass
    /// ShouldRender.
    /// </summary>
    private void ShowMoreClickHandler(bool isActive)
    {
        IsExpanded = isActive;
        _shouldRender = true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrWhiteSpace(GlobalOrganizationName) || LocalOrganizationNames.Any())
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "bg-white rounded-lg overflow-hidden p-4 xl:p-8");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex items-center space-x-4 justify-between mb-4");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "flex items-center space-x-4");
            builder.AddMarkupContent(6, "<div class=\"rounded-md w-12 h-12 overflow-hidden flex-shrink-0 text-xl\"><div class=\"w-full h-full rounded relative flex items-center justify-center bg-yellow-100\"><i class=\"fad fa-users text-yellow-600\"></i></div></div>\r\n                ");
            builder.OpenElement(7, "label");
            builder.AddAttribute(8, "class", "font-bold block");
            builder.AddContent(9, (string)Localizer["Journal_AccountableOrganizations"]);
            builder.CloseElement();
            builder.CloseElement();
            if (HasShowMoreButton)
            {
                builder.OpenComponent<Evvitor.App.Navigator.UI.Shared.Ui.ShowMoreButton>(10);
                builder.AddComponentParameter(11, "IsActive", IsExpanded);
                builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<bool>(this, ShowMoreClickHandler));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n        ");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "flex flex-col gap-2 text-sm text-trueGray-500");
            if (!string.IsNullOrWhiteSpace(GlobalOrganizationName))
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "flex items-center justify-between");
                builder.OpenElement(18, "span");
                builder.AddContent(19, GlobalOrganizationName);
                builder.CloseElement();
                builder.AddMarkupContent(20, "\r\n                    ");
                builder.OpenElement(21, "span");
                builder.AddContent(22, (string)Localizer["Journal_Global"]);
                builder.CloseElement();
                builder.CloseElement();
            }

            foreach (var organizationName in FilteredLocalOrganizationNames)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "flex items-center justify-between");
                builder.OpenElement(25, "span");
                builder.AddContent(26, organizationName);
                builder.CloseElement();
                builder.AddMarkupContent(27, "\r\n                    ");
                builder.OpenElement(28, "span");
                builder.AddContent(29, (string)Localizer["Journal_Local"]);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
