// Stand-in for Syncfusion.Blazor.RichTextEditor: the toolbar commands the app puts in the editor.
namespace Syncfusion.Blazor.RichTextEditor;

/// <summary>A tool of the editor's toolbar.</summary>
public enum ToolbarCommand
{
    Bold,
    Italic,
    Underline,
    OrderedList,
    UnorderedList,
    Formats,
    Alignments,
    Undo,
}
