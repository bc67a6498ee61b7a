/*
 * Renders a colored alert box for a flash message, with an icon, a title, an optional body and an
 * optional close button. OnInitializedAsync maps MessageType once to a color name and an icon
 * name. BuildRenderTree then splices both into the class strings of each element. Clicking the
 * close button runs Dismiss, which raises OnDismiss so the parent can remove the message.
 */
#nullable enable
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Service.Profile.UI.Components.Models;
using Evvitor.Service.Profile.UI.Components.Resources;


namespace Evvitor.Service.Profile.UI.Components.Shared;

public class FlashMessageComponent : ComponentBase
{
    [Parameter]
    public string Message { get; init; } = string.Empty;
    [Parameter]
    public string Title { get; init; } = string.Empty;
    [Parameter]
    public bool IsDismissable { get; init; }
    [Parameter]
    public FlashMessageType MessageType { get; init; }
    [Parameter]
    public EventCallback OnDismiss { get; init; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    private string CalculatedColor { get; set; } = string.Empty;
    /// <summary>
    /// Starts as circle-info, but OnInitializedAsync always overwrites it before the first render.
    /// </summary>
    private string Icon { get; set; } = "circle-info";

    protected override Task OnInitializedAsync()
    {
        // Computed only in OnInitializedAsync, which runs once per instance, so a later change to
        // MessageType keeps the first color. Example: WARNING gives amber, so the box gets
        // bg-amber-50 and the title text-amber-800. Any value outside the four named cases falls
        // back to gray.
        CalculatedColor = MessageType switch
        {
            FlashMessageType.ERROR => "red",
            FlashMessageType.WARNING => "amber",
            FlashMessageType.INFO => "blue",
            FlashMessageType.SUCCESS => "green",
            _ => "gray",
        };
        // WARNING and INFO share circle-info. An unmatched type gives an empty name, so the icon
        // class ends as a bare fa- with no icon suffix.
        Icon = MessageType switch
        {
            FlashMessageType.ERROR => "circle-xmark",
            FlashMessageType.WARNING => "circle-info",
            FlashMessageType.INFO => "circle-info",
            FlashMessageType.SUCCESS => "check-circle",
            _ => string.Empty
        };
        return base.OnInitializedAsync();
    }

    private void Dismiss()
    {
        // Raises the parent's callback. When no callback is bound, the invoke does nothing.
        OnDismiss.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each sequence number is fixed to its source position so the renderer can match elements
        // between renders. Conditionally emitted elements keep their own numbers.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rounded-md bg-" + CalculatedColor + "-50 p-4");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex-shrink-0");
        builder.OpenElement(6, "i");
        builder.AddAttribute(7, "class", "fa-solid fa-" + Icon + " text-" + CalculatedColor + "-800");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "ml-3");
        builder.OpenElement(11, "p");
        builder.AddAttribute(12, "class", "mt-0.5 text-sm font-medium text-" + CalculatedColor + "-800");
        builder.AddContent(13, Title);
        builder.CloseElement();
        // The body block is skipped when Message is null or empty, leaving only the title.
        if (!string.IsNullOrEmpty(Message))
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "text-sm text-" + CalculatedColor + "-700");
            builder.OpenElement(16, "p");
            builder.AddContent(17, Message);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        // The close button is emitted only when IsDismissable is true. Its hover and focus ring
        // reuse the computed color.
        if (IsDismissable)
        {
            builder.OpenElement(18, "button");
            builder.AddAttribute(19, "data-id", "btnDismiss");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "class", "flex-shrink-0 transition-all duration-300 inline-flex items-center justify-center rounded w-6 h-6 hover:bg-" + CalculatedColor + "-100 ring-2 ring-transparent outline-none focus:ring-" + CalculatedColor + "-600");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Dismiss));
            builder.AddMarkupContent(23, "<i class=\"fa-solid fa-xmark\"></i>");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }
}
