/*
 * Renders a dropdown that lists every value of the State enum under a localized label and passes
 * the clicked value to the parent through OnFilterChanged. The component keeps no selection of its
 * own. The parent supplies Value, which is used only to bold the matching entry, so the highlight
 * moves only after the parent passes the new value back in.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
public class StateFilter : ComponentBase
{
    [Parameter]
    public EventCallback<State?> OnFilterChanged { get; init; }

    [Parameter]
    public State? Value                          { get; init; }

    [Inject]
    private IDateService DateService             { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher               { get; set; } = default!;

    /// <summary>
    /// Enum.GetValues returns the members in ascending order of their underlying values, and that
    /// sets the order of the list.
    /// </summary>
    private static IEnumerable<State> GetStates()
    {
        return Enum.GetValues<State>();
    }

    /// <summary>
    /// Hands the state to the parent; nothing here changes Value.
    /// </summary>
    private async Task SelectState(State? state)
    {
        await OnFilterChanged.InvokeAsync(state);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dropdown>(0);
        // Closes the dropdown once an entry is clicked.
        builder.AddComponentParameter(1, "HideOnClick", true);
        builder.AddAttribute(2, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(3, "button");
            toggle.AddAttribute(4, "type", "button");
            toggle.AddAttribute(5, "class", "btn btn--white w-full whitespace-nowrap");
            toggle.OpenElement(6, "span");
            toggle.AddContent(7, (string)Localizer["ActionCenter_State"]);
            toggle.CloseElement();
            toggle.CloseElement();
        }));
        builder.AddAttribute(8, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(9, "ul");
            content.AddAttribute(10, "class", "w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800");

            foreach (var state in GetStates())
            {
                content.OpenElement(11, "li");
                content.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectState(state)));
                // When Value is null it matches no entry, so nothing is bold until the parent
                // supplies a state.
                content.AddAttribute(13, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors " + (Value == state ? "font-bold" : ""));
                // The resource key is the prefix plus the member name, so a member named Open
                // would look up ActionCenter_State_Open; renaming a member changes the key it
                // needs.
                content.AddContent(14, (string)Localizer["ActionCenter_State_" + state.ToString()]);
                content.CloseElement();
            }

            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
