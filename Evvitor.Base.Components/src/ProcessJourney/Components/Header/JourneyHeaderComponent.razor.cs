/*
 * Renders a journey header card: a title with a tooltip, a type icon, and a details button that
 * appears only while the card is hovered. An optional KPI strip follows, shown only when KpiLabel
 * is non-empty. Its colours are Tailwind classes built from KpiColor. Clicking the strip flips
 * IsOpen, so the next render shows or hides the KpiContent panel. IsOpen lives on the component
 * instance, so the panel stays open across re-renders until it is clicked again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.Icons;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.ToolTip;
namespace Evvitor.Base.Components.ProcessJourney.Components.Header;

public class JourneyHeaderComponent : ComponentBase
{
    /// <summary>
    /// Whether the KPI panel is shown; starts false and changes only when the KPI row is clicked.
    /// </summary>
    private bool IsOpen { get; set; }

    /// <summary>
    /// Defaults to an empty fragment, so it is non-null unless a caller passes null explicitly. The
    /// cursor class and the panel check below depend on that.
    /// </summary>
    [Parameter] public RenderFragment KpiContent { get; init; } = _ => { };

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    /// <summary>
    /// Colour name spliced into class names, e.g. "red" gives bg-red-50, text-red-700 and
    /// bg-red-600. Only "red" also adds a warning icon.
    /// </summary>
    [Parameter] public string KpiColor { get; init; }

    [Parameter] public string KpiLabel { get; init; }

    [Parameter] [EditorRequired] public EventCallback OnDetailsClick { get; init; } = EventCallback.Empty;

    [Parameter] [EditorRequired] public string Title { get; init; }

    [Parameter] public string Type { get; init; }

    [Parameter] public string TypeName { get; init; }

    /// <summary>
    /// Forwards the details-button click to OnDetailsClick and awaits the parent's handler.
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
        builder.OpenComponent<PopperTooltip>(4);
        builder.AddComponentParameter(5, "ReferenceClasses", "");
        // The title is clamped to two lines here and shown in full in the tooltip.
        builder.AddComponentParameter(6, "Reference", (RenderFragment)(referenceBuilder =>
        {
            referenceBuilder.OpenElement(7, "div");
            referenceBuilder.OpenElement(8, "h3");
            referenceBuilder.AddAttribute(9, "class", "font-bold line-clamp-2 leading-tight");
            referenceBuilder.AddContent(10, Title);
            referenceBuilder.CloseElement();
            referenceBuilder.CloseElement();
        }));
        builder.AddComponentParameter(11, "ToolTip", (RenderFragment)(toolTipBuilder =>
        {
            toolTipBuilder.AddContent(12, Title);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n        ");
        builder.OpenComponent<TypeIcon>(14);
        builder.AddComponentParameter(15, "Type", Type);
        builder.AddComponentParameter(16, "TypeName", TypeName);
        builder.AddComponentParameter(17, "IconCss", "not-italic fa-lg");
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n        ");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "absolute top-0 right-1");
        builder.OpenElement(21, "button");
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDetails));
        // Invisible and transparent until the card, which carries the group class, is hovered.
        builder.AddAttribute(23, "class", "btn btn--white btn--tiny ml-2 font-medium invisible opacity-0 group-hover:opacity-100 group-hover:visible");
        builder.AddContent(24, Localizer["Journey_Details"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // A null or empty KpiLabel drops the whole KPI section, including any KpiContent.
        if (!string.IsNullOrEmpty(KpiLabel))
        {
            builder.OpenElement(25, "div");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "flex justify-between items-center px-4 py-2 bg-" + KpiColor + "-50 " + (KpiContent != null ? "cursor-pointer" : ""));
            // The toggle runs even when KpiContent is null; the panel check below then keeps
            // anything from showing.
            builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOpen = !IsOpen; }));
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "flex items-center gap-1 text-" + KpiColor + "-700");
            if (KpiColor == "red")
            {
                builder.AddMarkupContent(31, "<i class=\"fas fa-triangle-exclamation\"></i>");
            }
            builder.OpenElement(32, "span");
            builder.AddAttribute(33, "class", "font-semibold text-sm");
            builder.AddContent(34, KpiLabel);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n                ");
            builder.OpenElement(36, "span");
            builder.AddAttribute(37, "class", "relative flex h-2.5 w-2.5");
            builder.OpenElement(38, "span");
            // Two stacked dots: this one pings while the one below stays solid, giving a pulsing
            // marker in the KPI colour.
            builder.AddAttribute(39, "class", "animate-ping absolute inline-flex h-full w-full rounded-full bg-" + KpiColor + "-600 opacity-75");
            builder.CloseElement();
            builder.AddMarkupContent(40, "\r\n                    ");
            builder.OpenElement(41, "span");
            builder.AddAttribute(42, "class", "relative inline-flex rounded-full h-2.5 w-2.5 bg-" + KpiColor + "-600");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The panel needs both the open state and content to render.
            if (IsOpen && KpiContent != null)
            {
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "bg-" + KpiColor + "-50 text-" + KpiColor + "-700 text-sm px-4 pb-2");
                builder.OpenElement(45, "div");
                // KpiContent is a RenderFragment, so AddContent renders it in place inside the
                // panel.
                builder.AddContent(46, KpiContent);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
