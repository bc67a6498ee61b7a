// Stand-in for Syncfusion.Blazor.RichTextEditor: a contenteditable HTML editor bound to Value.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.RichTextEditor;

/// <summary>
/// Edits HTML in a contenteditable element driven by the shipped JavaScript module. Each edit is
/// bound back through ValueChanged (null when the text is empty) and reported to a cascading
/// EditContext for the field ValueExpression names; a new Value from the parent replaces the
/// content. The toolbar shows the tools of a child <see cref="RichTextEditorToolbarSettings"/>,
/// and MaxLength (-1: none) stops typing once the text has that many characters.
/// </summary>
public sealed class SfRichTextEditor : ComponentBase, IAsyncDisposable
{
    private static readonly Dictionary<ToolbarCommand, (string Command, string Label)> Buttons = new()
    {
        [ToolbarCommand.Bold] = ("bold", "B"),
        [ToolbarCommand.Italic] = ("italic", "I"),
        [ToolbarCommand.Underline] = ("underline", "U"),
        [ToolbarCommand.OrderedList] = ("insertOrderedList", "1."),
        [ToolbarCommand.UnorderedList] = ("insertUnorderedList", "•"),
        [ToolbarCommand.Undo] = ("undo", "↶"),
    };

    private static readonly (string Value, string Label)[] Formats =
        [("", "Format"), ("p", "Paragraph"), ("h1", "Heading 1"), ("h2", "Heading 2"), ("h3", "Heading 3"), ("h4", "Heading 4")];

    private static readonly (string Value, string Label)[] Alignments =
        [("", "Align"), ("justifyLeft", "Left"), ("justifyCenter", "Center"), ("justifyRight", "Right"), ("justifyFull", "Justify")];

    private ElementReference _content;
    private DotNetObjectReference<SfRichTextEditor> _callback;
    private IJSObjectReference _module;
    private IJSObjectReference _editor;
    private string _html;
    private int _length;
    private List<ToolbarItemModel> _tools;
    private ToolbarType _toolbarType;

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [CascadingParameter]
    private EditContext EditContext { get; set; }

    [Parameter]
    public bool ShowCharCount { get; set; }

    [Parameter]
    public int MaxLength { get; set; } = -1;

    [Parameter]
    public string Placeholder { get; set; }

    [Parameter]
    public string Value { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public Expression<Func<string>> ValueExpression { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    internal void UpdateToolbar(List<ToolbarItemModel> tools, ToolbarType type)
    {
        if (tools == _tools && type == _toolbarType)
        {
            return;
        }

        _tools = tools;
        _toolbarType = type;
        StateHasChanged();
    }

    protected override async Task OnParametersSetAsync()
    {
        if (_editor is not null && Value != _html)
        {
            _html = Value;
            _length = await _editor.InvokeAsync<int>("setHtml", Value);
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
        {
            return;
        }

        _callback = DotNetObjectReference.Create(this);
        _module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Syncfusion.Blazor/rich-text-editor.js");
        _editor = await _module.InvokeAsync<IJSObjectReference>("create", _content, _callback, MaxLength);
        _html = Value;
        _length = await _editor.InvokeAsync<int>("setHtml", Value);
        StateHasChanged();
    }

    /// <summary>Called by the JavaScript module after each edit.</summary>
    [JSInvokable]
    public async Task OnContentChanged(string html, int length)
    {
        _html = html;
        _length = length;
        await ValueChanged.InvokeAsync(html);
        if (ValueExpression is not null)
        {
            EditContext?.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
        }

        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-richtexteditor");

        builder.OpenComponent<CascadingValue<SfRichTextEditor>>(2);
        builder.AddComponentParameter(3, "Value", this);
        builder.AddComponentParameter(4, "IsFixed", true);
        builder.AddComponentParameter(5, "ChildContent", ChildContent);
        builder.CloseComponent();

        // The toolbar is drawn only after a child RichTextEditorToolbarSettings has handed over
        // its tools, so without one this stub shows no toolbar, unlike Syncfusion's editor, which
        // shows its default tools.
        if (_tools is not null)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "e-rte-toolbar");
            builder.AddAttribute(8, "style",
                $"display:flex;gap:2px;padding:4px;border-bottom:1px solid #e5e5e5;flex-wrap:{(_toolbarType == ToolbarType.MultiRow ? "wrap" : "nowrap")}");
            foreach (ToolbarItemModel tool in _tools)
            {
                builder.OpenRegion(9);
                BuildTool(builder, tool.Command);
                builder.CloseRegion();
            }

            builder.CloseElement();
        }

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "style", "position:relative");
        if (_length == 0 && !string.IsNullOrEmpty(Placeholder))
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "style", "position:absolute;inset:0;padding:8px 12px;color:#a3a3a3;pointer-events:none");
            builder.AddContent(14, Placeholder);
            builder.CloseElement();
        }

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "e-content");
        builder.AddAttribute(17, "contenteditable", "true");
        builder.AddAttribute(18, "style", "min-height:6rem;padding:8px 12px;outline:none");
        builder.AddElementReferenceCapture(19, element => _content = element);
        builder.CloseElement();
        builder.CloseElement();

        if (ShowCharCount)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "e-rte-character-count");
            builder.AddAttribute(22, "style", "text-align:right;font-size:.75rem;color:#a3a3a3;padding:0 8px 4px");
            builder.AddContent(23, MaxLength >= 0 ? $"{_length} / {MaxLength}" : $"{_length}");
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>A button for a plain command, a drop-down list for Formats and Alignments.</summary>
    private void BuildTool(RenderTreeBuilder builder, ToolbarCommand tool)
    {
        if (Buttons.TryGetValue(tool, out (string Command, string Label) button))
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "title", tool.ToString());
            builder.AddAttribute(3, "style", "min-width:1.75rem;padding:2px 6px;border-radius:4px");
            builder.AddEventPreventDefaultAttribute(4, "onmousedown", true);
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, () => ExecAsync(button.Command, null)));
            builder.AddContent(6, button.Label);
            builder.CloseElement();
            return;
        }

        // Only six commands get a button here, and every other command becomes a drop-down:
        // Formats lists the block formats and any remaining command, whatever it names, lists the
        // alignments. Syncfusion's editor instead renders each command as its own tool.
        bool formats = tool == ToolbarCommand.Formats;
        builder.OpenElement(7, "select");
        builder.AddAttribute(8, "title", tool.ToString());
        builder.AddAttribute(9, "style", "padding:2px 24px 2px 6px;border:0;font-size:.875rem");
        builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            string value = e.Value?.ToString();
            return string.IsNullOrEmpty(value) ? Task.CompletedTask
                : formats ? ExecAsync("formatBlock", value) : ExecAsync(value, null);
        }));
        foreach ((string value, string label) in formats ? Formats : Alignments)
        {
            builder.OpenElement(11, "option");
            builder.AddAttribute(12, "value", value);
            builder.AddContent(13, label);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private async Task ExecAsync(string command, string value)
    {
        if (_editor is not null)
        {
            await _editor.InvokeVoidAsync("exec", command, value);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_editor is not null)
        {
            await _editor.InvokeVoidAsync("dispose");
            await _editor.DisposeAsync();
        }

        if (_module is not null)
        {
            await _module.DisposeAsync();
        }

        _callback?.Dispose();
    }
}
