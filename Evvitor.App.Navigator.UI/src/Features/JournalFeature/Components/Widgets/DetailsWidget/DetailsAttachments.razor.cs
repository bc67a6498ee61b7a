/*
 * Renders the attachment section of a detail view. If the list is empty it emits nothing.
 * Otherwise it shows a localized header with the count in parentheses, then a list container. The
 * container holds one DetailsAttachmentEntryComponent per Link, in list order.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

[Authorize]
public class DetailsAttachmentsComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// The Empty default means a parent that omits the parameter gets no output. An explicit null
    /// would make Any() throw.
    /// </summary>
    [Parameter] public System.Collections.Immutable.ImmutableList<Link> Attachments { get; init; } = System.Collections.Immutable.ImmutableList<Link>.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning before any frame is added leaves no empty wrapper div in the page.
        if (!Attachments.Any())
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-8");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex flex-col sm:flex-row sm:items-center sm:justify-between");
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "text-trueGray-400 text-sm font-medium");
        builder.AddContent(6, (string)Localizer["Journal_Overview_Attachments"]);
        builder.AddContent(7, " (");
        // With three links the label reads "<localized Journal_Overview_Attachments> (3)".
        builder.AddContent(8, Attachments.Count);
        builder.AddMarkupContent(9, ")\r\n            ");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(10, "\r\n        ");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "role", "list");
        builder.AddAttribute(13, "class", "mt-2 grid grid-cols-1");
        foreach (var attachment in Attachments)
        {
            // The loop reuses sequence 14 with no key. When the list changes, entries are matched
            // to existing components by position, not by link.
            builder.OpenComponent<DetailsAttachmentEntryComponent>(14);
            builder.AddComponentParameter(15, "Attachment", attachment);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
