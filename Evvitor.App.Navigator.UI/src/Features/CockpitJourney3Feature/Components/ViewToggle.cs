/*
 * Renders a labeled on/off switch whose state is the component's own IsEnabled value. A click
 * anywhere in the row, on the title or on the button, flips that value. The button's color, knob
 * position and aria-checked attribute are all derived from IsEnabled on each render.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

[Authorize]
public class ViewToggle : ComponentBase
{
    #region Dependency Injection

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<Resources.SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    #endregion

    #region Parameters

    /// <summary>
    /// The default is true, and FilterBarComponent does not pass this parameter, so its switches
    /// start enabled.
    /// </summary>
    [Parameter] public bool IsEnabled { get ; set; } = true;
    [Parameter] public string? Title { get; init; } = null;

    #endregion

    #region Build Render Tree

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "flex items-center justify-between");
        // The handler sits on the outer row rather than on the button. Its receiver is this
        // component, so the switch re-renders after each flip.
        __builder.AddAttribute(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (System.Action)(() => IsEnabled = !IsEnabled)));
        __builder.OpenElement(3, "span");
        __builder.AddAttribute(4, "class", "mr-3 cursor-pointer");
        __builder.OpenElement(5, "span");
        __builder.AddAttribute(6, "class", "text-sm text-trueGray-500");
        __builder.AddContent(7, Title);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(8, "\r\n    ");
        __builder.OpenElement(9, "button");
        __builder.AddAttribute(10, "type", "button");
        __builder.AddAttribute(11, "class", (IsEnabled ? "bg-blue-600" : "bg-trueGray-200") + " relative inline-flex flex-shrink-0 h-5 w-8 border-2 border-transparent rounded-full cursor-pointer transition-colors ease-in-out duration-200 focus:outline-none focus:ring-2 focus:ring-offset-2 focus:ring-blue-600 disabled:cursor-not-allowed disabled:opacity-50");
        __builder.AddAttribute(12, "role", "switch");
        // aria-checked mirrors IsEnabled as the strings "true" or "false", so assistive technology
        // reads the role="switch" state.
        __builder.AddAttribute(13, "aria-checked", IsEnabled ? "true" : "false");
        __builder.OpenElement(14, "span");
        __builder.AddAttribute(15, "aria-hidden", "true");
        // The track is w-8 (32px) with a 2px border on each side, leaving 28px inside. The 16px
        // knob therefore needs translate-x-3 (12px) to reach the right edge when enabled.
        __builder.AddAttribute(16, "class", (IsEnabled ? "translate-x-3" : "translate-x-0") + " pointer-events-none inline-block h-4 w-4 rounded-full bg-white shadow transform ring-0 transition ease-in-out duration-200");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
    
    #endregion
}
