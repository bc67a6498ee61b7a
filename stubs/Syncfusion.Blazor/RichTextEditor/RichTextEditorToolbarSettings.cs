// Stand-in for Syncfusion.Blazor.RichTextEditor: the toolbar settings child of the editor.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.RichTextEditor;

/// <summary>
/// Placed inside <see cref="SfRichTextEditor"/>, it hands the editor the tools to show and the
/// toolbar's layout; it renders nothing itself.
/// </summary>
public sealed class RichTextEditorToolbarSettings : ComponentBase
{
    [CascadingParameter]
    private SfRichTextEditor Editor { get; set; }

    [Parameter]
    public List<ToolbarItemModel> Items { get; set; }

    [Parameter]
    public ToolbarType Type { get; set; }

    protected override void OnParametersSet() => Editor.UpdateToolbar(Items, Type);
}
