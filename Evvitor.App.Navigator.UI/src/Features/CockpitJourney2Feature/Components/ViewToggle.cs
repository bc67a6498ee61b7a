/*
 * Renders a labeled on/off switch whose state is the IsEnabled parameter, which starts at true. A
 * click anywhere on the row flips IsEnabled, whether on the label or the switch. The re-render
 * then recolors the track, slides the knob and updates aria-checked.
 */
using System;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;

[Authorize]
public class ViewToggle : ComponentBase
{
    /// <summary>
    /// The click handler changes this in place and the component raises no event, so the new value
    /// stays in this instance. A parent re-render that passes IsEnabled again overwrites it.
    /// </summary>
    [Parameter]
    public bool IsEnabled { get; set; } = true;

    [Parameter]
    public string Title { get; init; } = default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "flex items-center justify-between");
        // The handler sits on the whole row, so the button needs none of its own. Using this as
        // the receiver triggers the re-render.
        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, (Action)(() => IsEnabled = !IsEnabled)));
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
        // Track color: bg-blue-600 when enabled, bg-trueGray-200 when not.
        __builder.AddAttribute(11, "class", (IsEnabled ? "bg-blue-600" : "bg-trueGray-200") + " relative inline-flex flex-shrink-0 h-5 w-8 border-2 border-transparent rounded-full cursor-pointer transition-colors ease-in-out duration-200 focus:outline-none focus:ring-2 focus:ring-offset-2 focus:ring-blue-600 disabled:cursor-not-allowed disabled:opacity-50");
        __builder.AddAttribute(12, "role", "switch");
        // role="switch" with aria-checked set to the string "true" or "false" lets assistive
        // technology announce the state.
        __builder.AddAttribute(13, "aria-checked", IsEnabled ? "true" : "false");
        __builder.OpenElement(14, "span");
        __builder.AddAttribute(15, "aria-hidden", "true");
        // Travel check: the w-8 track is 32px, minus 2px of border on each side, leaving 28px
        // inside. The 16px knob then has 12px to move, which is translate-x-3 at a 16px root size.
        __builder.AddAttribute(16, "class", (IsEnabled ? "translate-x-3" : "translate-x-0") + " pointer-events-none inline-block h-4 w-4 rounded-full bg-white shadow transform ring-0 transition ease-in-out duration-200");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    [Inject]
    private IDateService DateService { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;
}
