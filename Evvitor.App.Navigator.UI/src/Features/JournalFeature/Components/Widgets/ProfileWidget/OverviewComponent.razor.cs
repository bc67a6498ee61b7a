/*
 * Renders a journal profile overview card from its parameters: an optional header image, a
 * description, scope and purpose side by side as two-line collapsible texts, and a title-sorted
 * attachment list. The description is shown as stored HTML, or as a localized placeholder when it
 * is blank. BuildRenderTree sets up the layout and hands each block to a Render method. The
 * Description setter rewrites image cache URLs when the parameter arrives, so every render works
 * on the rewritten HTML. The attachment list and the expand button share the IsExpanded flag: the
 * button appears only for more than six attachments, and clicking it lists all of them instead of
 * the first six.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Fluxor;

#endregion

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class OverviewComponent : ComponentBase
{
    /// <summary>
    /// Number of attachments listed while collapsed; with more than this, the expand button is
    /// rendered.
    /// </summary>
    private const int CollapsedElementCount = 6;
    /// <summary>
    /// Line limit handed to each CollapsibleText for scope and purpose.
    /// </summary>
    private const int DISPLAYABLE_PURPOSE_AND_SCOPE_LINES = 2;

    private const string LabelClasses = "text-trueGray-400 text-sm font-medium";
    /// <summary>
    /// Applied to both the title link and the download link of each attachment.
    /// </summary>
    private const string LinkRel = "nofollow noreferrer";

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    
    /// <summary>
    /// Defaults to an empty sequence, so the Any, Count and OrderBy calls below work when the
    /// parameter is not supplied.
    /// </summary>
    [Parameter] public IEnumerable<Link> Attachments { get; init; } = Enumerable.Empty<Link>();

    private string _description;
    [Parameter]
    public string Description
    {
        get => _description;
        // The raw value is never kept: the setter stores the result of
        // ElementUtils.ReplaceImageCacheUrls with the navigation base URI, company short name and
        // tenant id. The getter, the emptiness checks and the MarkupString render therefore all
        // see the rewritten HTML, and the setter needs NavigationService injected before
        // parameters are assigned.
        set => _description = ElementUtils.ReplaceImageCacheUrls(
            value,
            NavigationService.BaseUri,
            NavigationService.GetCompanyShortName(),
            NavigationService.GetTenantId());
    }
    [Parameter] public string ImageUrl { get; init; }
    [Parameter] public string Purpose { get; init; }
    [Parameter] public string Scope { get; init; }

    /// <summary>
    /// Sorted by Title on every access, and OrderBy is stable, so equal titles keep their input
    /// order. While collapsed only the first six after sorting are taken: with eight attachments
    /// the first six titles show until IsExpanded is set, then all eight show.
    /// </summary>
    private IEnumerable<Link> FilteredAttachments =>
        IsExpanded
            ? Attachments.OrderBy(x => x.Title)
            : Attachments
                .OrderBy(x => x.Title)
                .Take(CollapsedElementCount);

    private bool IsExpanded { get; set; }

    /// <summary>
    /// Wired to the expand button's onclick; the callback is created with this component as
    /// receiver, so Blazor re-renders it after the click and the list and button labels pick up the
    /// new state.
    /// </summary>
    private void ToggleShowMore()
    {
        IsExpanded = !IsExpanded;
    }

    /// <summary>
    /// True as soon as Description, ImageUrl, Scope or Purpose has non-whitespace text, or
    /// Attachments has at least one element; Description is checked after its URL rewrite.
    /// </summary>
    private bool IsAnyPropertyNotEmpty()
    {
        var isDescriptionNotEmpty = !string.IsNullOrWhiteSpace(Description);
        var isImageNotEmpty = !string.IsNullOrWhiteSpace(ImageUrl);
        var isScopeNotEmpty = !string.IsNullOrWhiteSpace(Scope);
        var isPurposeNotEmpty = !string.IsNullOrWhiteSpace(Purpose);
        var isAttachmentsNotEmpty = Attachments.Any();

        return isDescriptionNotEmpty ||
            isImageNotEmpty ||
            isScopeNotEmpty ||
            isPurposeNotEmpty ||
            isAttachmentsNotEmpty;
    }

    /// <summary>
    /// Frame sequence numbers are fixed per call site and rise through the helper methods, so
    /// blocks never share numbers; RenderCollapsibleSection claims 27 to 35 for scope and 36 to 44
    /// for purpose, just below the 45 where attachments start.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-journal-overview bg-white rounded-lg shadow-lg overflow-hidden");

        // The image block is left out entirely for a blank ImageUrl.
        if (!string.IsNullOrWhiteSpace(ImageUrl))
        {
            // Built with the same base URI, company short name and tenant id as the Description
            // rewrite.
            var imageSource = ElementUtils.GetImageCacheUrl(
                NavigationService.BaseUri,
                ImageUrl,
                NavigationService.GetCompanyShortName(),
                NavigationService.GetTenantId(),
                1200,
                0);

            builder.OpenElement(2, "img");
            builder.AddAttribute(3, "class");
            builder.AddAttribute(4, "src", imageSource);
            builder.CloseElement();
        }

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "p-4 lg:p-8");
        RenderDescription(builder);
        RenderScopeAndPurpose(builder);
        RenderAttachments(builder);
        builder.CloseElement();

        // The button sits outside the padded content div and appears only when the count exceeds
        // six: six attachments give no button, seven give one.
        if (Attachments.Count() > CollapsedElementCount)
        {
            RenderExpandButton(builder);
        }

        builder.CloseElement();
    }

    private void RenderDescription(RenderTreeBuilder builder)
    {
        // Description is rendered as raw HTML through MarkupString, not as escaped text.
        if (!string.IsNullOrWhiteSpace(Description))
        {
            builder.OpenElement(7, "label");
            builder.AddAttribute(8, "class", LabelClasses);
            builder.AddContent(9, Localizer["Overview_Description"].Value);
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "prose max-w-none text-trueGray-600");
            builder.AddContent(13, (MarkupString)Description);
            builder.CloseElement();
            return;
        }

        // With no description a placeholder takes its place: an info icon beside the same label
        // and the localized no-description text.
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "flex gap-2 items-start");
        builder.AddMarkupContent(16, "<i class=\"mt-1 fa-solid fa-info-circle fa-fw flex-shrink-0\"></i>");
        builder.OpenElement(17, "div");

        builder.OpenElement(18, "label");
        builder.AddAttribute(19, "class", LabelClasses);
        builder.AddContent(20, Localizer["Overview_Description"].Value);
        builder.CloseElement();

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "text-trueGray-600");
        builder.AddContent(24, Localizer["Overview_NoDescription"].Value);
        builder.CloseElement();

        // The first close ends the inner text column, the second the icon row opened above it.
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderScopeAndPurpose(RenderTreeBuilder builder)
    {
        var hasScope = !string.IsNullOrWhiteSpace(Scope);
        var hasPurpose = !string.IsNullOrWhiteSpace(Purpose);
        // With neither value present no wrapper is emitted, so its mt-8 spacing does not appear
        // either.
        if (!hasScope && !hasPurpose)
        {
            return;
        }

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "flex flex-col space-y-8 md:flex-row md:space-y-0 md:space-x-8 mt-8");
        if (hasScope)
        {
            RenderCollapsibleSection(builder, 27, Localizer["Overview_Scope"].Value, Scope);
        }
        if (hasPurpose)
        {
            RenderCollapsibleSection(builder, 36, Localizer["Overview_Purpose"].Value, Purpose);
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence through sequence + 8, with + 5 left unused, so callers must space their start
    /// values at least nine apart.
    /// </summary>
    private static void RenderCollapsibleSection(RenderTreeBuilder builder, int sequence, string label, string text)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "w-full md:w-1/2");

        builder.OpenElement(sequence + 2, "label");
        builder.AddAttribute(sequence + 3, "class", LabelClasses);
        builder.AddContent(sequence + 4, label);
        builder.CloseElement();

        builder.OpenComponent<CollapsibleText>(sequence + 6);
        builder.AddComponentParameter(sequence + 7, "Text", text);
        builder.AddComponentParameter(sequence + 8, "LinesToDisplay", DISPLAYABLE_PURPOSE_AND_SCOPE_LINES);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderAttachments(RenderTreeBuilder builder)
    {
        // Without attachments neither the heading nor the list is rendered.
        if (!Attachments.Any())
        {
            return;
        }

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "mt-8");

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "flex flex-col sm:flex-row sm:items-center sm:justify-between");
        builder.OpenElement(49, "label");
        builder.AddAttribute(50, "class", LabelClasses);
        builder.AddContent(51, Localizer["Journal_Overview_Attachments"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "role", "list");
        builder.AddAttribute(55, "class", "mt-2 grid grid-cols-1 lg:grid-cols-2 lg:gap-x-4 3xl:gap-x-6");
        // Iterates FilteredAttachments, so the rows shown follow IsExpanded, while the emptiness
        // check above looks at all attachments.
        foreach (var attachment in FilteredAttachments)
        {
            RenderAttachment(builder, attachment);
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderAttachment(RenderTreeBuilder builder, Link attachment)
    {
        // The tooltip is the title alone when Name is blank; otherwise, for Name "Plan" and Title
        // "plan.pdf", it reads "Plan (label: plan.pdf)" with the localized Attachments_Title as
        // label.
        var toolTipText = string.IsNullOrWhiteSpace(attachment.Name)
            ? attachment.Title
            : $"{attachment.Name} ({Localizer["Attachments_Title"]}: {attachment.Title})";

        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "attachment group");

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "w-0 flex-1 flex items-center");
        builder.OpenElement(60, "i");
        // GetTypeIcon supplies the icon class appended to the fixed classes.
        builder.AddAttribute(61, "class", "text-trueGray-300 fas group-hover:text-trueGray-800 " + attachment.GetTypeIcon());
        builder.CloseElement();

        builder.OpenComponent<PopperTooltip>(63);
        builder.AddComponentParameter(64, "ReferenceClasses", "flex flex-1");
        builder.AddComponentParameter(65, "ForceShow", true);
        // The title link is passed as the tooltip's Reference fragment; the lambda captures this
        // attachment, so each row links to its own Url.
        builder.AddAttribute(66, "Reference", (RenderFragment)(reference =>
        {
            reference.OpenElement(67, "a");
            reference.AddAttribute(68, "href", attachment.Url);
            reference.AddAttribute(69, "target", "_blank");
            reference.AddAttribute(70, "rel", LinkRel);
            reference.AddAttribute(71, "class", "text-tiny ml-2 flex-1 w-0 truncate group-hover:text-trueGray-800 hover:underline");
            reference.AddContent(72, attachment.Title);
            reference.CloseElement();
        }));
        builder.AddAttribute(73, "ToolTip", (RenderFragment)(toolTip => toolTip.AddContent(74, toolTipText)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(76, "div");
        builder.AddAttribute(77, "class", "ml-4 flex-shrink-0");
        // The type tag appears only when ConsolidatedTypeName has text; the download link after it
        // is always rendered.
        if (!string.IsNullOrWhiteSpace(attachment.ConsolidatedTypeName))
        {
            builder.OpenComponent<Tag>(78);
            builder.AddComponentParameter(79, "TypeId", attachment.Type);
            builder.AddComponentParameter(80, "Color", "blue");
            builder.AddComponentParameter(81, "Title", attachment.ConsolidatedTypeName);
            builder.AddComponentParameter(82, "HoverTitle", attachment.ConsolidatedTypeName);
            builder.AddComponentParameter(83, "ClassesOuter", "inline-flex");
            builder.CloseComponent();
        }

        // A second link to the same Url, shown as a download icon with its own localized tooltip.
        builder.OpenElement(84, "a");
        builder.AddAttribute(85, "href", attachment.Url);
        builder.AddAttribute(86, "target", "_blank");
        builder.AddAttribute(87, "rel", LinkRel);
        builder.AddAttribute(88, "class", "ml-1 text-trueGray-300 group-hover:text-trueGray-800 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300");
        builder.OpenComponent<PopperTooltip>(89);
        builder.AddComponentParameter(90, "ForceShow", true);
        builder.AddAttribute(91, "Reference", (RenderFragment)(reference =>
            reference.AddMarkupContent(92, "<i class=\"fas fa-fw fa-arrow-to-bottom\"></i>")));
        builder.AddAttribute(93, "ToolTip", (RenderFragment)(toolTip =>
            toolTip.AddContent(94, Localizer["OverviewComponent_DownloadAttachment"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the right-hand action column, then the row opened at the top of this method.
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderExpandButton(RenderTreeBuilder builder)
    {
        builder.OpenElement(95, "button");
        builder.AddAttribute(96, "data-id", "expand-button");
        builder.AddAttribute(97, "type", "button");
        builder.AddAttribute(98, "class", "bg-trueGray-200 hover:bg-trueGray-300 text-trueGray-500 transition flex w-full px-4 py-2 gap-1 items-center justify-center");
        builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleShowMore));

        builder.OpenElement(100, "span");
        // Both labels are always rendered and one is hidden by class, so the button swaps its text
        // without changing structure; the chevron below turns 180 degrees while expanded.
        builder.AddAttribute(101, "class", "text-sm font-medium " + (IsExpanded ? "hidden" : ""));
        builder.AddContent(102, Localizer["Journal_ShowMore"].Value);
        builder.CloseElement();

        builder.OpenElement(104, "span");
        builder.AddAttribute(105, "class", "text-sm font-medium " + (IsExpanded ? "" : "hidden"));
        builder.AddContent(106, Localizer["Journal_ShowLess"].Value);
        builder.CloseElement();

        builder.OpenElement(108, "i");
        builder.AddAttribute(109, "class", "fas fa-chevron-down " + (IsExpanded ? "-rotate-180" : ""));
        builder.CloseElement();

        builder.CloseElement();
    }
}
