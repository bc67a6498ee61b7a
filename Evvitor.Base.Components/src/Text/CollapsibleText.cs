/*
 * Renders HTML text clamped to LinesToDisplay lines. After the first render it asks the browser
 * through IJSService whether the clamped element cuts its content off. Only if it does, a button
 * is added that switches between the clamped and the full text; while expanded, the clamp style is
 * left out.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.ToolTip.Services;

namespace Evvitor.Base.Components.Text;

/// <summary>
/// HTML text cut off after LinesToDisplay lines, with a show more/less button once the browser
/// reports it as cut off.
/// </summary>
public class CollapsibleText : ComponentBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public int LinesToDisplay { get; set; } = 2;

    [Inject] private IJSService JSService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    private ElementReference _text;
    private bool _isTruncated;
    private bool _expanded;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Measured once, on the first render, while the clamp style is still applied, because the
        // element reference is filled only after rendering. Later changes to Text or
        // LinesToDisplay are not measured again.
        if (firstRender && await JSService.IsTruncatedAsync(_text))
        {
            _isTruncated = true;
            // OnAfterRenderAsync doesn't re-render on its own, so this call is needed for the
            // button to appear.
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "data-id", "collapsible-text");
        builder.AddAttribute(2, "class", "prose text-sm max-w-none");
        if (!_expanded)
        {
            builder.AddAttribute(3, "style", $"display: -webkit-box; -webkit-box-orient: vertical; -webkit-line-clamp: {LinesToDisplay}; overflow: hidden;");
        }
        builder.AddElementReferenceCapture(4, r => _text = r);
        // Text is inserted as raw markup; null renders nothing.
        builder.AddContent(5, new MarkupString(Text ?? string.Empty));
        builder.CloseElement();

        if (_isTruncated)
        {
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "type", "button");
            builder.AddAttribute(8, "data-id", "read-more");
            builder.AddAttribute(9, "class", "mt-1 font-medium underline text-blue-600 hover:no-underline text-xs");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _expanded = !_expanded));
            builder.AddContent(11, _expanded ? Localizer["GroupAware_ShowLess"].Value : Localizer["GroupAware_ShowMore"].Value);
            builder.CloseElement();
        }
    }
}
