/*
 * Renders a labelled on/off switch whose state is held in IsEnabled. A click anywhere on the row
 * flips it. The button has no handler of its own; its click bubbles up to the row's onclick. The
 * button color, knob position and aria-checked value are all recomputed from IsEnabled on the
 * render that follows.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;

[Authorize]
public class ViewToggle : ComponentBase
{
    // ── DI ───────────────────────────────────────────────────────────────────

    [Inject] private IDateService             DateService       { get; set; } = default!;
    [Inject] private INavigationService       NavigationService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject] private IDispatcher              Dispatcher        { get; set; } = default!;

    // ── Parameters ───────────────────────────────────────────────────────────

    [Parameter] public bool   IsEnabled { get; set; } = true;
    [Parameter] public string? Title     { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center justify-between");
        // Using this as the callback receiver makes the component re-render after IsEnabled is
        // flipped, which redraws the switch.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsEnabled = !IsEnabled; }));

        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "mr-3 cursor-pointer");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "text-sm text-trueGray-500");
        builder.AddContent(7, Title);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(8, "\r\n    ");

        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "type", "button");
        // For example, IsEnabled true gives bg-blue-600, knob translate-x-3 and aria-checked
        // "true", while false gives bg-trueGray-200, translate-x-0 and "false". The type of button
        // keeps the switch from submitting an enclosing form.
        builder.AddAttribute(11, "class", (IsEnabled ? "bg-blue-600" : "bg-trueGray-200") + " relative inline-flex flex-shrink-0 h-5 w-8 border-2 border-transparent rounded-full cursor-pointer transition-colors ease-in-out duration-200 focus:outline-none focus:ring-2 focus:ring-offset-2 focus:ring-blue-600 disabled:cursor-not-allowed disabled:opacity-50");
        // The switch role together with aria-checked lets assistive technology announce the on/off
        // state. The knob span is hidden from it.
        builder.AddAttribute(12, "role", "switch");
        builder.AddAttribute(13, "aria-checked", IsEnabled ? "true" : "false");
        builder.OpenElement(14, "span");
        builder.AddAttribute(15, "aria-hidden", "true");
        builder.AddAttribute(16, "class", (IsEnabled ? "translate-x-3" : "translate-x-0") + " pointer-events-none inline-block h-4 w-4 rounded-full bg-white shadow transform ring-0 transition ease-in-out duration-200");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
