/*
 * Renders an introduction card with three parts. The header shows either an image with a type tag
 * or a type icon on a tinted background. Below it come collapsible description text and a
 * full-width details button. The component keeps no state of its own: every value comes from
 * parameters, and the button only raises OnElementClicked.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.Icons;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.Text;
namespace Evvitor.Base.Components.ProcessJourney.Components.Header;

public class IntroComponent : ComponentBase
{
    /// <summary>
    /// Line limit passed to CollapsibleText; public and static so other code can read the same
    /// value.
    /// </summary>
    public static readonly int DISPLAYABLE_TEXT_LINES = 6;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    /// <summary>
    /// Used as both the title and hover title of the tag over the image; ignored when there is no
    /// image.
    /// </summary>
    [Parameter] public string ConsolidatedTypeName { get; init; }

    [Parameter] public string ImageSrc { get; init; }

    [Parameter] public EventCallback OnElementClicked { get; init; } = EventCallback.Empty;

    [Parameter] public string Text { get; init; }

    [Parameter] public string Type { get; init; }

    [Parameter] public string TypeName { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group flex flex-col relative bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] overflow-hidden");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "relative overflow-hidden w-full h-48");
        // A null or empty ImageSrc switches to the icon placeholder instead of the image.
        if (!string.IsNullOrEmpty(ImageSrc))
        {
            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "data-id", "intro-imageelement");
            builder.AddAttribute(6, "class", "object-cover w-full h-full");
            builder.AddAttribute(7, "src", ImageSrc);
            builder.CloseElement();
            // Gradient overlay that darkens the lower half of the image.
            builder.AddMarkupContent(8, "\r\n            <div class=\"absolute inset-x-0 h-1/2 bottom-0 bg-gradient-to-t from-black to-transparent\"></div>\r\n            ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "absolute top-4 left-4");
            builder.OpenComponent<Tag>(11);
            builder.AddComponentParameter(12, "Title", ConsolidatedTypeName);
            builder.AddComponentParameter(13, "HoverTitle", ConsolidatedTypeName);
            builder.AddComponentParameter(14, "EnableStyles", false);
            builder.AddComponentParameter(15, "ClassesOuter", "flex backdrop-blur-md bg-opacity-20 bg-black rounded text-white");
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(16, "div");
            // Background class built from the lower-cased type, e.g. Type "Process" gives
            // sy-process-bg-light. A null Type yields sy--bg-light, because the null-conditional
            // result concatenates as empty.
            builder.AddAttribute(17, "class", "w-full h-full sy-" + Type?.ToLower() + "-bg-light flex items-center justify-center");
            builder.OpenComponent<TypeIcon>(18);
            builder.AddComponentParameter(19, "Type", Type);
            builder.AddComponentParameter(20, "TypeName", TypeName);
            builder.AddComponentParameter(21, "IconCss", "fa-lg not-italic");
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(22, "\r\n    ");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "p-4 relative");
        // Truncating the text to DISPLAYABLE_TEXT_LINES, and any expanding, is left to
        // CollapsibleText.
        builder.OpenComponent<CollapsibleText>(25);
        builder.AddComponentParameter(26, "Text", Text);
        builder.AddComponentParameter(27, "LinesToDisplay", DISPLAYABLE_TEXT_LINES);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(28, "\r\n    ");
        builder.OpenElement(29, "button");
        builder.AddAttribute(30, "data-id", "intro-detailsbutton");
        // Clicking the button only forwards to the parent's OnElementClicked handler.
        builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnElementClicked));
        builder.AddAttribute(32, "class", "mt-auto w-full font-semibold text-sm px-4 py-2.5 bg-trueGray-200 hover:bg-trueGray-300 transition-all duration-300 text-center");
        builder.AddContent(33, Localizer["Journey_GoToDetails"].Value);
        builder.CloseElement();
        builder.CloseElement();
    }
}
