/*
 * Renders a dropdown whose toggle button shows the localized type label and whose panel lists
 * every ActionType value as a clickable item. Clicking an item reports that value through
 * OnFilterChanged. The component never changes Value itself, so the bold highlight moves only
 * after the parent passes the new selection back in as Value.
 */
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
public class ActionTypeFilter : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;

    [Inject] private INavigationService NavigationService { get; set; } = null!;
    
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    
    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = null!;
    
    /// <summary>
    /// This is the currently selected type, set by the parent; null equals no item, so no entry is
    /// shown bold.
    /// </summary>
    [Parameter]
    public ActionType? Value { get; init; }
    
    [Parameter] 
    public EventCallback<ActionType?> OnFilterChanged { get; init; }

    /// <summary>
    /// Enum.GetValues yields every declared member of ActionType, ordered by underlying value, so
    /// the list follows the enum definition without manual upkeep.
    /// </summary>
    private static IEnumerable<ActionType> GetTypes()
    {
        return Enum.GetValues<ActionType>();
    }
    
    private async Task SelectType(ActionType? type)
    {
        // Only values from the list reach this call, so this component never reports null.
        await OnFilterChanged.InvokeAsync(type);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Evvitor.Base.Components.Dropdown>(0);
        builder.AddComponentParameter(1, "HideOnClick", true);
        builder.AddAttribute(2, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(3, "button");
            toggle.AddAttribute(4, "type", "button");
            toggle.AddAttribute(5, "class", "btn btn--white w-full whitespace-nowrap");
            toggle.OpenElement(6, "span");
            toggle.AddContent(7, Localizer["ActionCenter_Type"].Value);
            toggle.CloseElement();
            toggle.CloseElement();
        }));
        builder.AddAttribute(8, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(9, "ul");
            content.AddAttribute(10, "class", "w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800");
            // Each iteration reuses the same sequence numbers, which Blazor accepts for content
            // repeated in a loop. The lambda captures this iteration's own type variable, so each
            // item reports its own value.
            foreach (var type in GetTypes())
            {
                content.OpenElement(11, "li");
                content.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectType(type)));
                content.AddAttribute(13, "class",
                    "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors " + (Value == type ? "font-bold" : ""));
                // The resource key is built from the enum member name, e.g. a member named Open
                // looks up ActionCenter_Type_Open.
                content.AddContent(14, Localizer["ActionCenter_Type_" + type].Value);
                content.CloseElement();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
