/*
 * Renders HTML text in a div that CSS clamps to LinesToDisplay lines with overflow hidden; null
 * Text gives an empty div, and the text can't be expanded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evvitor.Base.Components.Text;

/// <summary>
/// HTML text cut off after LinesToDisplay lines.
/// </summary>
public class MultilineText : ComponentBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public int LinesToDisplay { get; set; } = 1;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", $"display: -webkit-box; -webkit-box-orient: vertical; -webkit-line-clamp: {LinesToDisplay}; overflow: hidden;");
        builder.AddContent(2, new MarkupString(Text ?? string.Empty));
        builder.CloseElement();
    }
}
