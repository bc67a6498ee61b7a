// Stand-in for Syncfusion.Blazor.RichTextEditor: one entry of the toolbar's item list.
namespace Syncfusion.Blazor.RichTextEditor;

/// <summary>A toolbar entry, naming the tool it shows.</summary>
public sealed class ToolbarItemModel
{
    public ToolbarCommand Command { get; set; }
}
