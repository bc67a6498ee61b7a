/*
 * Renders one related-data field as a list of linked element names, each with its own attachment
 * list. Entries come from DataProvider.GetValue(null). Attachments for each entry are looked up by
 * element id in the cascaded AggregatedRelationsWithAttachments dictionary. A small caption with
 * the property's display name is shown only when it adds information beyond the surrounding
 * grouping. Clicking a name raises OnRelationClicked with the element id. Clicking an attachment
 * is forwarded to the cascaded OnNavigateToUrl callback, so navigation is left to the ancestors
 * that supply these values.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.Lists;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;
using Evvitor.Service.Search.Models.Documents;
using LinkRef = Evvitor.Service.Search.Models.Documents.LinkRef;
using Attachment = Evvitor.Base.Components.Lists.Attachment;

namespace Evvitor.Base.Components.ProcessJourney.Components.Data;

public class RelatedDataComponent : ComponentBase
{
    //----------------------------------------------------------------------------------------------------------------------
    // Injections
    //----------------------------------------------------------------------------------------------------------------------
    [Inject] 
    private IStringLocalizer<SharedResources> Localizer { get; set; }
    
    /// <summary>
    /// Keyed by the id from RelatedElementRef.GetElementId(). This dictionary is only read, by
    /// GetAttachments. An entry that has no key here renders with an empty attachment list.
    /// </summary>
    [CascadingParameter]
    public Dictionary<Guid, ProcessJourneyRelationElement> AggregatedRelationsWithAttachments { get; set; } = new();
    
    [CascadingParameter]
    public EventCallback<string> OnNavigateToUrl { get; init; } = EventCallback<string>.Empty;

    [Parameter][EditorRequired] 
    public RelatedDataProvider DataProvider { get; init; }
    [Parameter]
    public EventCallback<Guid> OnRelationClicked { get; init; } = EventCallback<Guid>.Empty;
    [Parameter][EditorRequired] 
    public IViewGrouping ViewGrouping { get; set; }
    [Parameter][EditorRequired] 
    public IViewRenderInformation ViewRenderInformation { get; init; }
    
    /// <summary>
    /// Only the element id reaches the parent, not the reference itself. With no handler bound, the
    /// default Empty callback makes this a no-op.
    /// </summary>
    private async Task ClickRelation(RelatedElementRef relatedElementRef) =>
        await OnRelationClicked.InvokeAsync(relatedElementRef.GetElementId());
    
    /// <summary>
    /// Maps each attachment into the list component's own Attachment model. A null IsAggregated
    /// becomes false. For example, an element with two attachments yields a two-item list. An id
    /// missing from the dictionary yields ImmutableList.Empty rather than null, so AttachmentList
    /// always receives a list.
    /// </summary>
    private ImmutableList<Attachment> GetAttachments(RelatedElementRef relatedElement) =>
        AggregatedRelationsWithAttachments.TryGetValue(relatedElement.GetElementId(), out var element)
            ? element.GetAttachments().Select(x => new Attachment
            {
                MimeType = x.MimeType, Title = x.Title, Url = x.Url, IsAggregated = x.IsAggregated.GetValueOrDefault()
            }).ToImmutableList()
            : ImmutableList<Attachment>.Empty;

    /// <summary>
    /// A missing provider, or a provider that returns null, yields an empty sequence, so the loop
    /// below renders no rows instead of throwing.
    /// </summary>
    private IEnumerable<RelatedElementRef> GetValue() => DataProvider?.GetValue(null) ?? Enumerable.Empty<RelatedElementRef>();
    
    /// <summary>
    /// The caption is shown only if the names differ ignoring case and the grouping holds more than
    /// one item. For example, property "Owner" in grouping "owner" shows no caption. Property
    /// "Owner" in a grouping "Roles" whose Count() is 3 shows "Owner". With a count of 1, nothing
    /// is shown. Missing render information or a missing grouping also returns false with a null
    /// name.
    /// </summary>
    private bool TryGetRelationDisplayName(out string displayName)
    {
        if (ViewRenderInformation?.Property == null || ViewGrouping == null)
        {
            displayName = null;
            return false;
        }
        
        var propertyDisplayName = ViewRenderInformation.Property.DisplayName;
        var groupingDisplayName = ViewGrouping.DisplayName;
        var shouldDisplay = !string.Equals(propertyDisplayName, groupingDisplayName, StringComparison.OrdinalIgnoreCase) && ViewGrouping.Count() > 1;
        displayName = shouldDisplay ? propertyDisplayName : null;
        return shouldDisplay;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        if (TryGetRelationDisplayName(out var relationDisplayName))
        {
            builder.OpenElement(1, "label");
            builder.AddAttribute(2, "class", "text-trueGray-400 font-medium text-xs");
            builder.AddContent(3, relationDisplayName);
            builder.CloseElement();
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm");

        // The sequence numbers inside the loop are fixed per source position. Every row therefore
        // reuses 6 to 21, and the diff matches rows by position.
        foreach (var entry in GetValue())
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "py-0.5 flex items-center justify-between hover:text-trueGray-800");

            builder.OpenComponent<PopperTooltip>(8);
            builder.AddComponentParameter(9, "ReferenceClasses", "truncate");
            builder.AddAttribute(10, "Reference", (RenderFragment)(entryBuilder =>
            {
                entryBuilder.OpenElement(11, "span");
                entryBuilder.AddAttribute(12, "data-id", "entry-" + entry.VersionId);
                entryBuilder.AddAttribute(13, "class", "cursor-pointer");
                // Each lambda captures the current loop variable, so a click reports the entry of
                // its own row.
                entryBuilder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ClickRelation(entry)));
                entryBuilder.AddContent(15, entry.Name);
                entryBuilder.CloseElement();
            }));
            builder.AddAttribute(16, "ToolTip", (RenderFragment)(tooltipBuilder => tooltipBuilder.AddContent(17, entry.Name)));
            builder.CloseComponent();

            builder.AddMarkupContent(18, "\r\n                ");

            builder.OpenComponent<AttachmentList>(19);
            builder.AddComponentParameter(20, "Attachments", GetAttachments(entry));
            // Wraps the cascaded callback so that the string raised by AttachmentList passes
            // straight up to whoever supplied OnNavigateToUrl.
            builder.AddComponentParameter(21, "OnClickItem", EventCallback.Factory.Create<string>(this, OnNavigateToUrl));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
