/*
 * Builds a Dropdown whose toggle is a paperclip button with the attachment count, and whose
 * content is one AttachmentListItem per attachment. Each item's click is turned into OnClickItem
 * with that attachment's URL. HideOnClick makes the choice close the panel.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.Base.Components.Lists;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.Base.Components;

/// <summary>
/// A paperclip button opening the list of attachments; choosing one reports its URL through
/// OnClickItem. Nothing is shown without attachments.
/// </summary>
public class AttachmentList : ComponentBase
{
    [Parameter] public string Id { get; set; }
    [Parameter] public ImmutableList<Attachment> Attachments { get; set; } = ImmutableList<Attachment>.Empty;
    [Parameter] public EventCallback<string> OnClickItem { get; set; }
    /// <summary>While the attachments are still loading a spinner stands in for the paperclip.</summary>
    [Parameter] public bool IsLoading { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Loading is checked first, so the spinner shows even while Attachments is still empty.
        if (IsLoading)
        {
            builder.AddMarkupContent(0, "<i class=\"text-trueGray-400 fas fa-fw fa-spin fa-spinner-third\"></i>");
            return;
        }

        // A null list is treated like an empty one, so no Dropdown is created.
        if (Attachments == null || Attachments.IsEmpty)
        {
            return;
        }

        builder.OpenComponent<Dropdown>(0);
        builder.AddComponentParameter(1, nameof(Dropdown.HideOnClick), true);
        builder.AddComponentParameter(2, nameof(Dropdown.Placement), TooltipPlacement.BottomEnd);
        builder.AddComponentParameter(3, nameof(Dropdown.Toggle), (RenderFragment)(toggle =>
        {
            toggle.OpenElement(0, "button");
            toggle.AddAttribute(1, "type", "button");
            // Id keeps the button's data-id distinct when several lists are on one page.
            toggle.AddAttribute(2, "data-id", "attachments-" + Id);
            toggle.AddAttribute(3, "class", "flex items-center justify-center gap-1 w-auto h-7 px-1 rounded text-trueGray-400 hover:text-trueGray-500 hover:bg-trueGray-200");
            toggle.AddMarkupContent(4, "<i class=\"fas fa-fw fa-paperclip\"></i>");
            toggle.OpenElement(5, "span");
            toggle.AddAttribute(6, "class", "text-xs");
            // The count is read from the same list the panel renders, so the two agree.
            toggle.AddContent(7, Attachments.Count);
            toggle.CloseElement();
            toggle.CloseElement();
        }));
        builder.AddComponentParameter(4, nameof(Dropdown.Content), (RenderFragment)(content =>
        {
            content.OpenElement(0, "ul");
            content.AddAttribute(1, "class", "text-trueGray-500 text-xs max-w-[240px] py-1");
            foreach (var attachment in Attachments)
            {
                content.OpenComponent<AttachmentListItem>(2);
                // Each item is keyed by its attachment, so Blazor matches items by value across
                // redraws instead of by position.
                content.SetKey(attachment);
                content.AddComponentParameter(3, nameof(AttachmentListItem.Title), attachment.Title);
                content.AddComponentParameter(4, nameof(AttachmentListItem.Url), attachment.Url);
                // Each foreach pass has its own attachment variable, so every item reports its own
                // URL, not the last one's.
                content.AddComponentParameter(5, nameof(AttachmentListItem.OnClick), EventCallback.Factory.Create(this, () => OnClickItem.InvokeAsync(attachment.Url)));
                content.CloseComponent();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
