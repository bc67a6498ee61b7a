/*
 * Renders one attachment row. The row starts with a type icon and the attachment title, shown as a
 * link that opens in a new tab and has a tooltip. On the right it shows a type tag and a separate
 * download link with its own localized tooltip. Both links point at the same Attachment.Url, and
 * every value shown is read from the Attachment parameter on each render.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

[Authorize]
public class DetailsAttachmentEntryComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Every part of the render reads this link: Url for both anchors, Title, Name, Type,
    /// ConsolidatedTypeName and GetTypeIcon().
    /// </summary>
    [Parameter, EditorRequired] public required Link Attachment { get; init; }

    /// <summary>
    /// Sequence numbers are fixed literals for each source position so the diff can match frames
    /// across renders. Keep them constant and unique when inserting frames, and never compute them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "attachment group");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "w-0 flex-1 flex items-center");
        builder.OpenElement(4, "i");
        // The leading space in the literal separates the fixed classes from the icon class that
        // GetTypeIcon returns.
        builder.AddAttribute(5, "class", "text-trueGray-300 fas group-hover:text-trueGray-800 " + Attachment.GetTypeIcon());
        builder.CloseElement();
        builder.AddMarkupContent(6, "\r\n        ");

        builder.OpenComponent<PopperTooltip>(7);
        builder.AddComponentParameter(8, "ReferenceClasses", "flex flex-1");
        builder.AddComponentParameter(9, "ForceShow", true);
        builder.AddComponentParameter(10, "Reference", (RenderFragment)(reference =>
        {
            reference.OpenElement(11, "a");
            reference.AddAttribute(12, "href", Attachment.Url);
            reference.AddAttribute(13, "target", "_blank");
            // With target _blank, noreferrer keeps the new tab from getting a Referer header or
            // window.opener.
            reference.AddAttribute(14, "rel", "nofollow noreferrer");
            reference.AddAttribute(15, "class", "text-tiny ml-2 flex-1 w-0 truncate group-hover:text-trueGray-800 hover:underline");
            reference.AddContent(16, Attachment.Title);
            reference.CloseElement();
        }));
        builder.AddComponentParameter(17, "ToolTip", (RenderFragment)(tooltip =>
        {
            // With Name "Spec" and Title "spec.pdf", the text is "Spec (<localized
            // Attachments_Title>: spec.pdf)". A null or whitespace Name gives just "spec.pdf".
            var text = string.IsNullOrWhiteSpace(Attachment.Name)
                ? Attachment.Title
                : $"{Attachment.Name} ({Localizer["Attachments_Title"]}: {Attachment.Title})";
            tooltip.AddContent(18, text);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\r\n    ");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "ml-4 flex-shrink-0");

        builder.OpenComponent<Tag>(22);
        builder.AddComponentParameter(23, "TypeId", Attachment.Type);
        builder.AddComponentParameter(24, "Color", "blue");
        builder.AddComponentParameter(25, "Title", Attachment.ConsolidatedTypeName);
        builder.AddComponentParameter(26, "HoverTitle", Attachment.ConsolidatedTypeName);
        builder.AddComponentParameter(27, "ClassesOuter", "inline-flex");
        builder.CloseComponent();
        builder.AddMarkupContent(28, "\r\n        ");

        builder.OpenElement(29, "a");
        builder.AddAttribute(30, "href", Attachment.Url);
        builder.AddAttribute(31, "target", "_blank");
        builder.AddAttribute(32, "rel", "nofollow noreferrer");
        // Guid.NewGuid() runs on every render, so this value changes whenever the row re-renders.
        // The Title is embedded as-is, spaces included.
        builder.AddAttribute(33, "data-id", $"attachment-{Attachment.Title}-{Guid.NewGuid()}");
        builder.AddAttribute(34, "class", "ml-1 text-trueGray-300 group-hover:text-trueGray-800 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300");

        builder.OpenComponent<PopperTooltip>(35);
        builder.AddComponentParameter(36, "ForceShow", true);
        builder.AddComponentParameter(37, "Reference", (RenderFragment)(reference =>
            reference.AddMarkupContent(38, "<i class=\"fas fa-fw fa-arrow-to-bottom\"></i>")));
        builder.AddComponentParameter(39, "ToolTip", (RenderFragment)(tooltip =>
            tooltip.AddContent(40, (string)Localizer["OverviewComponent_DownloadAttachment"])));
        builder.CloseComponent();

        // These three calls close, in order, the download anchor, the ml-4 wrapper div and the
        // outer attachment div. Dropping or reordering one unbalances the render tree.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
