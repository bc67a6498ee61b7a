/*
 * Builds per-element render data for a process journey and the ordered set of groups used to lay
 * it out. On each parameter set, every element's groupings are fetched from the view configuration
 * service, aggregated, marked open and stored by element id. Its related data providers are kept
 * separately for relation lookups. Groups that hold data for some element are deduplicated,
 * ordered by the configured group sequence and optionally cut to GroupLimit. Click handlers raise
 * the details-modal callback with either all elements or the relation attachments found through
 * the stored providers.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.ProcessJourney.Services;
using Evvitor.Base.Components.ViewConfiguration.Models;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;
using Evvitor.Base.Components.ViewConfiguration.Services;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Components;

/// <summary>
///     A component used to render a process journey across its elements.
/// </summary>
public partial class ProcessJourneyComponent : ComponentBase
{
    /// <summary>
    /// Keyed by element id and read only in OpenRelationsDetailsModal, where related items without
    /// an entry are skipped.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public Dictionary<Guid, ProcessJourneyRelationElement> AggregatedRelationsWithAttachments { get; set; } = new();

    [Parameter]
    [EditorRequired]
    public IEnumerable<ProcessJourneyElementDictionary> Elements { get; init; } = Enumerable.Empty<ProcessJourneyElementDictionary>();

    /// <summary>
    /// A value of -1 or below means no limit. For example, with five groups holding data and a
    /// limit of 3, only the first three in configured order remain, and 0 leaves none.
    /// </summary>
    [Parameter]
    public int GroupLimit { get; init; } = -1;

    private Dictionary<Guid, ImmutableList<RelatedDataProvider>> ColumnRelatedDataProvider { get; init; } = new();

    /// <summary>
    /// Stays true until at least one element has been processed, so an empty Elements keeps it
    /// true.
    /// </summary>
    private bool IsLoading => RenderData.Values.Count == 0;

    /// <summary>
    /// Starts as an empty ordered sequence so it can be enumerated before the first parameter set.
    /// </summary>
    private IOrderedEnumerable<IViewGrouping> OrderedGroupsWithData { get; set; } = Enumerable.Empty<IViewGrouping>().OrderBy(_ => 1);

    private Dictionary<Guid, IImmutableList<IViewGrouping>> RenderData { get; set; } = new();

    [Parameter]
    public EventCallback<Guid> OnNavigateToElement { get; init; } = EventCallback<Guid>.Empty;

    [Parameter]
    public EventCallback<string> OnNavigateToUrl { get; init; } = EventCallback<string>.Empty;

    [Parameter]
    public EventCallback<DetailModalCallbackArgs> OnOpenDetailsModal { get; init; } = EventCallback<DetailModalCallbackArgs>.Empty;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public IViewConfiguration ViewConfiguration { get; init; } = null!;

    [Inject]
    private IViewConfigurationService ViewConfigurationService { get; init; } = null!;

    [Inject]
    private IViewGroupingOrderService ViewGroupingOrderService { get; init; } = null!;

    /// <summary>
    /// Sums the counts of every data provider in the grouping, and a null grouping counts as 0.
    /// </summary>
    private static int GetCount(IViewGrouping? grouping)
    {
        return grouping?.Sum(gr => gr.DataProvider.GetCount()) ?? 0;
    }

    protected override void OnParametersSet()
    {
        // Maps each aggregated grouping to its total count. Add throws if the same grouping object
        // is returned twice.
        var grouping = new Dictionary<IViewGrouping, int>();

        foreach (var element in Elements)
        {
            var groupings = ViewConfigurationService.GetRenderData(element, ViewConfiguration);

            var aggregatedData = ViewConfigurationService.AggregateRenderData(groupings);

            foreach (var data in aggregatedData)
            {
                data.IsOpen = true;

                grouping.Add(data, data.Sum(x => x.DataProvider.GetCount()));
            }

            // A later element with the same id overwrites the earlier entry.
            RenderData[element.GetElementId()] = aggregatedData;

            ColumnRelatedDataProvider[element.GetElementId()] = groupings.Select(x => x.DataProvider).OfType<RelatedDataProvider>().ToImmutableList();
        }

        // The page renders before its view configuration has loaded; until then there are no groups.
        var groups = ViewConfiguration?.Categories.SelectMany(x => x.Groups).ToList() ?? [];

        // Only groupings with a positive count pass. DistinctBy keeps the first grouping seen per
        // group, so the earliest element with data for that group represents it.
        OrderedGroupsWithData = grouping.Where(x => x.Value > 0).Select(x => x.Key).DistinctBy(x => x.Group).OrderBySequence(groups, x => x.Group);

        if (GroupLimit > -1)
        {
            // Take drops the ordered type, so a constant-key OrderBy re-wraps it. Because that
            // sort is stable, the order is unchanged.
            OrderedGroupsWithData = OrderedGroupsWithData.Take(GroupLimit).OrderBy(_ => 1);
        }

        // Receives every aggregated grouping, including those with no data.
        ViewGroupingOrderService.UpdateGroupingLineInformations(grouping.Keys, null);

        base.OnParametersSet();
    }

    /// <summary>
    /// Returns null when the element has no render data or no grouping for this group.
    /// </summary>
    private IViewGrouping? GetGroupData(IGroup group, Guid elementId)
    {
        if (!RenderData.TryGetValue(elementId, out var data))
        {
            return null;
        }

        return data.FirstOrDefault(x => x.Group == group);
    }

    private async Task OnColumnElementClicked(Guid columnElementId)
    {
        // Sends the clicked id along with all elements converted to relation elements.
        await OnOpenDetailsModal.InvokeAsync(new DetailModalCallbackArgs(columnElementId, Elements.Select(e => e.ToProcessJourneyRelationElement()).ToList()));
    }

    private async Task OpenRelationsDetailsModal(Guid relationElementId, Guid columnElementId)
    {
        if (!ColumnRelatedDataProvider.TryGetValue(columnElementId, out var dataProvider))
        {
            // Without stored providers for the column element, the modal opens with no
            // attachments.
            await OnOpenDetailsModal.InvokeAsync(new DetailModalCallbackArgs(relationElementId, []));
            return;
        }

        var attachments = new List<ProcessJourneyRelationElement>();

        // Flattens the values of all the column's related providers, and an id that occurs twice
        // adds its attachment twice.
        foreach (var item in dataProvider.SelectMany(x => x.GetValue()))
        {
            if (AggregatedRelationsWithAttachments.TryGetValue(item.GetElementId(), out var attachment))
            {
                attachments.Add(attachment);
            }
        }

        await OnOpenDetailsModal.InvokeAsync(new DetailModalCallbackArgs(relationElementId, attachments));
    }
}
