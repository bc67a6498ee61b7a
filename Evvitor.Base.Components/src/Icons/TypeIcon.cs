using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evvitor.Base.Components.Icons;

/// <summary>
/// The icon of an element type (the sy-{type}-icon classes), titled with the type's name.
/// </summary>
public class TypeIcon : ComponentBase
{
    [Parameter] public string Type { get; set; }
    [Parameter] public string TypeName { get; set; }
    [Parameter] public string IconCss { get; set; } = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var type = Type?.ToLower();
        builder.OpenElement(0, "i");
        builder.AddAttribute(1, "data-id", "typeIcon");
        builder.AddAttribute(2, "title", TypeName);
        builder.AddAttribute(3, "class", $"sy-{type}-icon sy-{type}-fg-dark {IconCss}");
        builder.CloseElement();
    }
}
