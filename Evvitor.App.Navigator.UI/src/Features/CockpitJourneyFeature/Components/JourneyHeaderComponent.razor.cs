/*
 * Renders a journey card header: a Title, a kit icon, and a Details button that appears only while
 * the card is hovered and raises OnDetailsClick. When KpiLabel is set, a coloured KPI strip with a
 * pulsing dot follows. Clicking the strip flips the private IsOpen, and the KpiContent panel below
 * it appears only while IsOpen is true and a fragment was given. KpiColor is a palette name that
 * is combined with shades 50, 600 and 700 to build the strip's classes.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class JourneyHeaderComponent : ComponentBase
{
    [Parameter]
    public string Icon { get; init; } = null!;

    [Parameter]
    public string IconColor { get; init; } = null!;

    [Parameter]
    public string KpiColor { get; init; } = null!;

    [Parameter]
    public RenderFragment KpiContent { get; init; } = null!;

    [Parameter]
    public string KpiLabel { get; init; } = null!;

    /// <summary>
    /// Raised through OpenDetails when the hover-only Details button is clicked. If the parent
    /// binds nothing, the click does nothing.
    /// </summary>
    [Parameter]
    public EventCallback OnDetailsClick { get; init; }

    [Parameter]
    public string Title { get; init; } = null!;

    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// IsOpen is private state rather than a parameter, so parent re-renders do not reset it. It
    /// starts closed for each new component instance.
    /// </summary>
    private bool IsOpen { get; set; } = false;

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
        // Icon is a suffix of the custom kit's class name. For example, "subprocess" becomes
        // "fa-evvitor-subprocess".
        builder.AddAttribute(9, "class", $"fa-kit fa-lg fa-evvitor-{Icon} text-{IconColor}");
        builder.CloseElement();
        builder.AddMarkupContent(10, "\r\n        ");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "absolute top-0 right-1");
        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDetails));
        // Because the root has the class group, the button stays invisible and transparent until
        // the card itself is hovered.
        builder.AddAttribute(15, "class", "btn btn--white btn--tiny ml-2 font-medium invisible opacity-0 group-hover:opacity-100 group-hover:visible");
        builder.AddContent(16, "Details");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // An empty or null KpiLabel omits the whole KPI strip, including any KpiContent.
        if (!string.IsNullOrEmpty(KpiLabel))
        {
            builder.OpenElement(17, "div");

            builder.OpenElement(18, "div");
            // For example, KpiColor "amber" gives bg-amber-50 here, text-amber-700 on the label
            // and bg-amber-600 on the dot. The pointer cursor appears only when there is
            // KpiContent to expand.
            builder.AddAttribute(19, "class", $"flex justify-between items-center px-4 py-2 bg-{KpiColor}-50 {(KpiContent is not null ? "cursor-pointer" : string.Empty)}");
            // The click flips IsOpen even without KpiContent. Nothing becomes visible in that
            // case, but the flipped value stays and takes effect once a fragment is supplied.
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsOpen = !IsOpen));

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", $"flex items-center gap-1 text-{KpiColor}-700");
            // The comparison is an exact, case-sensitive match. Only "red" adds the warning icon,
            // and "Red" does not.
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

            // Two stacked dots: the outer one uses animate-ping to pulse at 75% opacity over the
            // solid inner dot of the same size.
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "relative flex h-2.5 w-2.5");
            builder.OpenElement(30, "span");
            builder.AddAttribute(31, "class", $"animate-ping absolute inline-flex h-full w-full rounded-full bg-{KpiColor}-600 opacity-75");
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n                    ");
            builder.OpenElement(33, "span");
            builder.AddAttribute(34, "class", $"relative inline-flex rounded-full h-2.5 w-2.5 bg-{KpiColor}-600");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // Both checks are needed. IsOpen can be true while KpiContent is null, and the panel
            // must then stay absent.
            if (IsOpen && KpiContent is not null)
            {
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", $"bg-{KpiColor}-50 text-{KpiColor}-700 text-sm px-4 pb-2");
                builder.OpenElement(37, "div");
                builder.AddContent(38, KpiContent);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
