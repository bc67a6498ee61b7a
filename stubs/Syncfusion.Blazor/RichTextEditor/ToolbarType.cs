// Stand-in for Syncfusion.Blazor.RichTextEditor: how the toolbar lays out its tools.
namespace Syncfusion.Blazor.RichTextEditor;

/// <summary>The toolbar's layout; MultiRow wraps tools that do not fit onto further rows.</summary>
public enum ToolbarType
{
    MultiRow,
}
