/*
 * Renders one clickable li with a paperclip and a label; the click is passed on to the parent's
 * OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evvitor.Base.Components;

/// <summary>
/// One attachment as a list entry (li); a click raises OnClick.
/// </summary>
public class AttachmentListItem : ComponentBase
{
    [Parameter] public string Title { get; set; }
    [Parameter] public string Url { get; set; }
    [Parameter] public EventCallback OnClick { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", "flex items-center gap-2 px-3 py-1.5 cursor-pointer hover:bg-trueGray-100");
        // The hover title always shows the full URL, even when a title is displayed.
        builder.AddAttribute(2, "title", Url);
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick.InvokeAsync()));
        builder.AddMarkupContent(4, "<i class=\"fas fa-fw fa-paperclip\"></i>");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "truncate");
        // Without a title the URL itself is shown, truncated by the span's class.
        builder.AddContent(7, string.IsNullOrEmpty(Title) ? Url : Title);
        builder.CloseElement();
        builder.CloseElement();
    }
}
