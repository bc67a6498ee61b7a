/*
 * Renders one clickable task card with a title, an optional KPI line, an icon and an optional
 * pulsing live dot, coloured according to the Live and KpiImportant flags. Clicking anywhere on
 * the card flips IsOpen and re-renders it. Only an open card with non-null KpiContent shows that
 * fragment below the header.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class TaskComponent : ComponentBase
{
    /// <summary>
    /// This is the default icon name, which is joined into a Font Awesome class: "user" yields "fas
    /// fa-user".
    /// </summary>
    [Parameter]
    public string Icon { get; init; } = "user";

    /// <summary>
    /// The card's own click handler flips this value. A parent that passes IsOpen sets it again
    /// whenever it supplies parameters on re-render.
    /// </summary>
    [Parameter]
    public bool IsOpen { get; set; }

    [Parameter]
    public bool Kpi { get; init; }

    [Parameter]
    public RenderFragment KpiContent { get; init; }

    [Parameter]
    public bool KpiImportant { get; init; }

    [Parameter]
    public string KpiLabel { get; init; }

    [Parameter]
    public bool Live { get; init; }

    /// <summary>
    /// This colour name is spliced into class names. With Live true and LiveColor "green", the card
    /// gets bg-green-100 and the dot gets bg-green-600. A null value concatenates as empty, giving
    /// "bg--100".
    /// </summary>
    [Parameter]
    public string LiveColor { get; init; }

    [Parameter]
    public string Title { get; init; }

    [Inject]
    private IDateService DateService { get; set; }
    [Inject]
    private INavigationService NavigationService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject]
    private IDispatcher Dispatcher { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "relative flex items-center justify-center cursor-pointer");
        // The EventCallback is created with this component as receiver, so after IsOpen flips the
        // component renders again and the KPI section appears or disappears.
        __builder.AddAttribute(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => IsOpen = !IsOpen));
        __builder.AddMarkupContent(3, "<div class=\"absolute z-0 top-1 h-14 rounded-full w-4 -left-1 bg-blue-500\"></div>\r\n    ");
        __builder.OpenElement(4, "div");
        // The border is red when KpiImportant is true and transparent otherwise, so the card keeps
        // the same size in both states.
        __builder.AddAttribute(5, "class", "w-full relative z-[1] rounded " + (Live ? "bg-" + LiveColor + "-100" : "bg-trueGray-100") + " text-trueGray-600 border " + (KpiImportant ? "border-red-600" : "border-transparent"));
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "flex pl-2 pr-1.5 py-1.5 h-16");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "flex flex-col " + (KpiImportant ? "text-red-600" : ""));
        __builder.OpenElement(10, "span");
        __builder.AddAttribute(11, "class", "text-sm font-semibold leading-tight line-clamp-2");
        __builder.AddContent(12, Title);
        __builder.CloseElement();
        // The KPI line appears only when Kpi is true. The warning icon before the label is added
        // only when KpiImportant is also true.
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
        // The live indicator is two stacked spans of the same colour: a pinging halo and a solid
        // dot on top of it.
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
        // Both conditions are required, so an open card with no KpiContent renders nothing extra.
        // The section sits inside the clickable wrapper, so clicking it closes the card again.
        if (IsOpen && KpiContent != null)
        {
            __builder.OpenElement(29, "div");
            __builder.AddAttribute(30, "class", "px-2 py-1 text-sm " + (KpiImportant ? "text-red-600" : "text-trueGray-600"));
            __builder.AddContent(31, KpiContent);
            __builder.CloseElement();
        }
        // These two closes end the coloured card box and then the clickable wrapper.
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
