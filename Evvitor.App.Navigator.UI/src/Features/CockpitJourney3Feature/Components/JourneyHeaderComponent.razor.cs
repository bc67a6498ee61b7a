/*
 * Renders a journey card header with a title, a kit icon and a Details button that appears on
 * hover and raises OnDetailsClick. Below it, an optional KPI strip is drawn only when KpiLabel is
 * non-empty. The strip shows the label, a pulsing dot and, after a click, the KpiContent. The
 * expanded state lives in a private IsOpen that only the strip's own click changes. KpiColor
 * selects both the Tailwind colour classes and the red warning style.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.Lists;
using Microsoft.Extensions.Localization;
using Evvitor.Service.Profile.Client;
using Evvitor.Service.Search.Client;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

[Authorize]
public class JourneyHeaderComponent : ComponentBase
{
    #region Properties

    [Parameter]
    public string Icon { get; init; }

    [Parameter]
    public string IconColor { get; init; }

    [Parameter]
    public string KpiColor { get; init; }

    [Parameter]
    public RenderFragment KpiContent { get; init; }

    [Parameter]
    public string KpiLabel { get; init; }

    /// <summary>
    /// Raised by the Details button. If the parent binds nothing, the default callback has no
    /// delegate and invoking it does nothing.
    /// </summary>
    [Parameter]
    public EventCallback OnDetailsClick { get; init; }

    [Parameter]
    public string Title { get; init; }

    /// <summary>
    /// Private, so the parent cannot set it and parameter updates never reset it. It starts false,
    /// so the KPI details start hidden.
    /// </summary>
    private bool IsOpen { get; set; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Forwards the click to the parent; the bound callback also makes this component render again
    /// afterwards.
    /// </summary>
    private async Task OpenDetails()
    {
        await OnDetailsClick.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group relative bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] overflow-hidden");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "p-4 pr-3 relative h-[72px] flex items-center justify-between");
        builder.OpenElement(4, "h3");
        builder.AddAttribute(5, "class", "font-bold line-clamp-2 leading-tight");
        builder.AddContent(6, Title);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n        ");
        builder.OpenElement(8, "i");
        // For Icon "journey" and IconColor "blue-600" the class is "fa-kit fa-lg
        // fa-evvitor-journey text-blue-600".
        builder.AddAttribute(9, "class", "fa-kit fa-lg fa-evvitor-" + Icon + " text-" + IconColor);
        builder.CloseElement();
        builder.AddMarkupContent(10, "\r\n        ");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "absolute top-0 right-1");
        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDetails));
        // The card's root carries the "group" class, so the button stays invisible until the
        // pointer is over the card.
        builder.AddAttribute(15, "class", "btn btn--white btn--tiny ml-2 font-medium invisible opacity-0 group-hover:opacity-100 group-hover:visible");
        builder.AddContent(16, "Details");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Null or empty KpiLabel skips the whole strip, including the toggle and KpiContent.
        if (!string.IsNullOrEmpty(KpiLabel))
        {
            builder.OpenElement(17, "div");

            builder.OpenElement(18, "div");
            // For KpiColor "amber" the strip gets "bg-amber-100". The pointer cursor is added only
            // when KpiContent exists, because otherwise there is nothing to expand.
            builder.AddAttribute(19, "class", "flex justify-between items-center px-4 py-2 bg-" + KpiColor + "-100 " + (KpiContent != null ? "cursor-pointer" : ""));
            // The toggle also flips when KpiContent is null, but the check further down then still
            // renders nothing.
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOpen = !IsOpen; }));

            builder.OpenElement(21, "div");
            // Only the exact value "red" adds the warning triangle and red text; any other colour,
            // or null, falls back to gray text.
            builder.AddAttribute(22, "class", "flex items-center gap-1 " + (KpiColor == "red" ? "text-red-600" : "text-trueGray-600"));
            if (KpiColor == "red")
            {
                builder.AddMarkupContent(23, "<i class=\"fas fa-triangle-exclamation\"></i>");
            }
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "font-semibold text-sm");
            builder.AddContent(26, KpiLabel);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(27, "\r\n                ");
            // Two stacked dots: the inner one is solid and the outer one uses animate-ping, both
            // in the "-600" shade of KpiColor, for example "bg-amber-600".
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "relative flex h-2.5 w-2.5");
            builder.OpenElement(30, "span");
            builder.AddAttribute(31, "class", "animate-ping absolute inline-flex h-full w-full rounded-full bg-" + KpiColor + "-600 opacity-75");
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n                    ");
            builder.OpenElement(33, "span");
            builder.AddAttribute(34, "class", "relative inline-flex rounded-full h-2.5 w-2.5 bg-" + KpiColor + "-600");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Both conditions are needed: the strip must be expanded and the parent must have
            // passed content.
            if (IsOpen && KpiContent != null)
            {
                builder.OpenElement(35, "div");
                // A red KPI gets a red background for the expanded text, matching the strip. Other
                // colours get gray text and no background class here.
                builder.AddAttribute(36, "class", (KpiColor == "red" ? "bg-red-100 text-red-600" : "text-trueGray-600") + " text-sm px-4 pb-2");
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "line-clamp-3");
                builder.AddContent(39, KpiContent);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    #endregion

}
