/*
 * Renders one task card with a title, an optional KPI line, an icon and, for live tasks, a pulsing
 * dot tinted by a color name the caller supplies. All styling comes from Tailwind class strings
 * built by concatenation from the parameters. The only state that changes after rendering is
 * IsOpen, which a click anywhere on the card toggles to show or hide the KpiContent below the
 * card's main row.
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
public class TaskComponent : ComponentBase
{
    // ── DI ───────────────────────────────────────────────────────────────────

    [Inject] private IDateService             DateService       { get; set; } = default!;
    [Inject] private INavigationService       NavigationService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject] private IDispatcher              Dispatcher        { get; set; } = default!;

    // ── Parameters ───────────────────────────────────────────────────────────

    [Parameter] public string   Icon         { get; init; } = "user";
    [Parameter] public bool     Kpi          { get; init; }
    [Parameter] public RenderFragment? KpiContent   { get; init; }
    [Parameter] public bool     KpiImportant { get; init; }
    [Parameter] public string?  KpiLabel     { get; init; }
    [Parameter] public bool     Live         { get; init; }
    [Parameter] public string?  LiveColor    { get; init; }
    [Parameter] public bool     IsOpen       { get; set; }
    [Parameter] public string?  Title        { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative flex items-center justify-center cursor-pointer");
        // Creating the callback with this as its receiver makes Blazor re-render this component
        // after the lambda flips IsOpen. IsOpen is also a parameter, so whenever the parent
        // re-renders and supplies it, the supplied value replaces the toggled one.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOpen = !IsOpen; }));
        // This is an absolutely placed blue bar at z-0. The card above it sits at z-[1], so only
        // the part shifted out by -left-1 shows at the card's left edge.
        builder.AddMarkupContent(3, "<div class=\"absolute z-0 top-1 h-14 rounded-full w-4 -left-1 bg-blue-500\"></div>\r\n    ");

        builder.OpenElement(4, "div");
        // For example, Live true with LiveColor "green" and KpiImportant true gives bg-green-100
        // and border-red-600. With Live false, LiveColor is ignored and bg-trueGray-100 is used. A
        // null LiveColor concatenates as an empty string.
        builder.AddAttribute(5, "class", "w-full relative z-[1] rounded " + (Live ? "bg-" + LiveColor + "-100" : "bg-trueGray-100") + " text-trueGray-600 border " + (KpiImportant ? "border-red-600" : "border-transparent"));

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "flex pl-2 pr-1.5 py-1.5 h-16");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "flex flex-col " + (KpiImportant ? "text-red-600" : ""));
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "text-sm font-semibold leading-tight line-clamp-2");
        builder.AddContent(12, Title);
        builder.CloseElement();
        // The KPI line appears only when Kpi is true, and a warning icon precedes KpiLabel only
        // when KpiImportant is also true. The sequence numbers in these branches are fixed, so the
        // diff matches the same frames each time a branch appears or disappears.
        if (Kpi)
        {
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "text-xs mt-auto leading-none");
            if (KpiImportant)
            {
                builder.AddMarkupContent(15, "<i class=\"fas fa-triangle-exclamation mr-1\"></i>");
            }
            builder.AddContent(16, KpiLabel);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(17, "\r\n            ");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "flex flex-col items-center flex-shrink-0 ml-auto pl-4");
        builder.OpenElement(20, "i");
        // Icon defaults to user, which gives the class sy-user-icon.
        builder.AddAttribute(21, "class", "fas sy-" + Icon + "-icon text-trueGray-400");
        builder.CloseElement();
        // The live dot is two stacked spans in LiveColor-600. The absolute one uses animate-ping
        // and expands behind the solid one, producing the pulse.
        if (Live)
        {
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", "relative flex mt-auto h-2.5 w-2.5");
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "animate-ping absolute inline-flex h-full w-full rounded-full bg-" + LiveColor + "-600 opacity-75");
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n                        ");
            builder.OpenElement(27, "span");
            builder.AddAttribute(28, "class", "relative inline-flex rounded-full h-2.5 w-2.5 bg-" + LiveColor + "-600");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        // This closes the fixed-height row. The expanded content that follows therefore sits
        // inside the card, beneath the row, with the card's background and border.
        builder.CloseElement();

        // The content shows only after a click has opened the card, and only if KpiContent was
        // given. It does not depend on Kpi, so a card with Kpi false can still expand.
        if (IsOpen && KpiContent != null)
        {
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "px-2 py-1 text-sm " + (KpiImportant ? "text-red-600" : "text-trueGray-600"));
            builder.AddContent(31, KpiContent);
            builder.CloseElement();
        }

        // These calls close the card, then the clickable outer wrapper.
        builder.CloseElement();
        builder.CloseElement();
    }
}
