/*
 * Renders one clickable task card: a title, an optional KPI label, an icon, an optional pulsing
 * live indicator and, when opened, KPI content supplied by the parent. Clicking the card flips
 * IsOpen, and the re-render that follows shows or hides that content. Live switches the background
 * to a LiveColor shade. KpiImportant turns the border, the title and the expanded text red and
 * adds a warning icon to the KPI label.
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
public class TaskComponent : ComponentBase
{
    /// <summary>
    /// The parent can set the starting state, and the click handler changes it locally. A parent
    /// re-render that passes IsOpen again replaces the local value.
    /// </summary>
    [Parameter]
    public bool IsOpen { get; set; }

    [Parameter]
    public bool Kpi { get; init; }

    [Parameter]
    public RenderFragment? KpiContent { get; init; }

    [Parameter]
    public bool KpiImportant { get; init; }

    [Parameter]
    public string KpiLabel { get; init; } = default!;

    [Parameter]
    public bool Live { get; init; }

    [Parameter]
    public string LiveColor { get; init; }= default!;

    [Parameter]
    public string Title { get; init; }= default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "relative flex items-center justify-center cursor-pointer");
            // An EventCallback created with this as its receiver makes Blazor re-render this
            // component after the handler runs, which is what applies the new IsOpen.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, (Action)(() => IsOpen = !IsOpen)));
            // Blue strip behind the card. z-0 here and z-[1] on the card keep it underneath, and
            // -left-1 lets a sliver show past the left edge.
            __builder.AddMarkupContent(3, "<div class=\"absolute z-0 top-1 h-14 rounded-full w-4 -left-1 bg-blue-500\"></div>\r\n    ");
        __builder.OpenElement(4, "div");
        // For example, Live true with LiveColor "green" gives bg-green-100, while Live false gives
        // bg-trueGray-100. KpiImportant picks border-red-600 over border-transparent.
        __builder.AddAttribute(5, "class", "w-full relative z-[1] rounded " + (Live ? "bg-" + LiveColor + "-100" : "bg-trueGray-100") + " text-trueGray-600 border " + (KpiImportant ? "border-red-600" : "border-transparent"));
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "flex pl-2 pr-1.5 py-1.5 h-16");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "flex flex-col " + (KpiImportant ? "text-red-600" : ""));
        __builder.OpenElement(10, "span");
        __builder.AddAttribute(11, "class", "text-sm font-semibold leading-tight line-clamp-2");
        __builder.AddContent(12, Title);
        __builder.CloseElement();
        // The KPI line appears only when Kpi is true. KpiLabel is written as text, so a null label
        // leaves an empty span.
        if (Kpi)
        {
                        __builder.OpenElement(13, "span");
                __builder.AddAttribute(14, "class", "text-xs mt-auto leading-none");
                if (KpiImportant) {
                                        __builder.AddMarkupContent(15, "<i class=\"fas fa-triangle-exclamation mr-1\"></i>");
            }

            __builder.AddContent(16, KpiLabel);
            __builder.CloseElement();
        }

        __builder.CloseElement();
        __builder.AddMarkupContent(17, "\r\n            ");
        __builder.OpenElement(18, "div");
        __builder.AddAttribute(19, "class", "flex flex-col items-center flex-shrink-0 ml-auto pl-4");
        __builder.OpenElement(20, "i");
        // With the default Icon "user" this yields "fas fa-user text-trueGray-400".
        __builder.AddAttribute(21, "class", "fas fa-" + Icon + " text-trueGray-400");
        __builder.CloseElement();
        // Two stacked dots in the LiveColor-600 shade; the outer dot uses animate-ping to pulse.
        if (Live) {
                        __builder.OpenElement(22, "span");
                __builder.AddAttribute(23, "class", "relative flex mt-auto h-2.5 w-2.5");
                __builder.OpenElement(24, "span");
                __builder.AddAttribute(25, "class", "animate-ping absolute inline-flex h-full w-full rounded-full bg-" + LiveColor + "-600 opacity-75");
                __builder.CloseElement();
                __builder.AddMarkupContent(26, "\r\n                        ");
                __builder.OpenElement(27, "span");
                __builder.AddAttribute(28, "class", "relative inline-flex rounded-full h-2.5 w-2.5 bg-" + LiveColor + "-600");
                __builder.CloseElement();
                        __builder.CloseElement();
            }

        __builder.CloseElement();
        __builder.CloseElement();
        // Both IsOpen and a non-null KpiContent are required. Opening a card without content
        // changes nothing visible.
        if (IsOpen && KpiContent != null)
        {
                        __builder.OpenElement(29, "div");
            __builder.AddAttribute(30, "class", "px-2 py-1 text-sm " + (KpiImportant ? "text-red-600" : "text-trueGray-600"));
                        __builder.AddContent(31, KpiContent);
            __builder.CloseElement();
        }

        __builder.CloseElement();
            __builder.CloseElement();
    }

    [Inject]
    private IDateService DateService { get; set; } = default!;

    /// <summary>
    /// This default applies whenever the parent omits Icon.
    /// </summary>
    [Parameter]
    public string Icon { get; init; } = "user";

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;
}
