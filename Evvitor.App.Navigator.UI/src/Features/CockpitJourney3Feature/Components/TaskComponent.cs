/*
 * Renders one clickable task card with a title, an optional KPI line, an icon, an optional pulsing
 * live dot, and KPI content that can expand below. A click anywhere on the card flips IsOpen.
 * IsOpen combined with a non-null KpiContent decides whether the expanded area appears. Colors and
 * emphasis are built at render time by splicing parameter values into utility class names.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

[Authorize]
public class TaskComponent : ComponentBase
{
    #region Dependency Injection

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<Resources.SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    #endregion

    #region Parameters

    /// <summary>
    /// The value is appended to "fas fa-", so the default "user" produces the class "fas fa-user".
    /// </summary>
    [Parameter] public string Icon { get; init; } = "user";
    [Parameter] public bool Kpi { get; init; } = false;
    [Parameter] public bool IsOpen { get; set; } = false;
    [Parameter] public RenderFragment? KpiContent { get; init; } = null;
    [Parameter] public bool KpiImportant { get; init; } = false;
    [Parameter] public string? KpiLabel { get; init; } = null;
    [Parameter] public bool Live { get; init; } = false;
    /// <summary>
    /// This value is used only when Live is true. It is spliced into bg-{color}-100 for the card
    /// and bg-{color}-600 for the dot, so "green" gives bg-green-100 and bg-green-600. If it is
    /// null, the spliced class becomes "bg--100".
    /// </summary>
    [Parameter] public string? LiveColor { get; init; } = null;
    [Parameter] public string? Title { get; init; } = null;
    
    #endregion
    
    #region Build Render Tree

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "relative flex items-center justify-center cursor-pointer");
        // The callback is created with this component as its receiver, so Blazor re-renders the
        // card after each click flips IsOpen.
        __builder.AddAttribute(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (System.Action)(() => IsOpen = !IsOpen)));
        __builder.AddMarkupContent(3, "<div class=\"absolute z-0 top-1 h-14 rounded-full w-4 -left-1 bg-blue-500\"></div>\r\n    ");
        __builder.OpenElement(4, "div");
        // With Live false and KpiImportant true, the class reads "... bg-trueGray-100
        // text-trueGray-600 border border-red-600". Without KpiImportant the border is
        // transparent.
        __builder.AddAttribute(5, "class", "w-full relative z-[1] rounded " + (Live ? ("bg-" + LiveColor + "-100") : "bg-trueGray-100") + " text-trueGray-600 border " + (KpiImportant ? "border-red-600" : "border-transparent"));
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "flex pl-2 pr-1.5 py-1.5 h-16");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "flex flex-col " + (KpiImportant ? "text-red-600" : ""));
        __builder.OpenElement(10, "span");
        __builder.AddAttribute(11, "class", "text-sm font-semibold leading-tight line-clamp-2");
        __builder.AddContent(12, Title);
        __builder.CloseElement();
        // The KPI line is drawn only when Kpi is true. The warning icon appears only when
        // KpiImportant is also true.
        if (Kpi)
        {
            __builder.OpenElement(13, "span");
            __builder.AddAttribute(14, "class", "text-xs mt-auto leading-none");
            if (KpiImportant)
            {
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
        __builder.AddAttribute(21, "class", "fas fa-" + Icon + " text-trueGray-400");
        __builder.CloseElement();
        // The live indicator stacks two spans: a ping-animated halo positioned absolutely over a
        // solid dot of the same color.
        if (Live)
        {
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
        // Expanded content appears only when the card is open and KpiContent is non-null. A card
        // without KpiContent still flips IsOpen on click, but nothing visible changes.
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
    
    #endregion
}
