/*
 * Result of one relations query: a page of journal elements, the total hit count, the type facet
 * values and the relation names.
 */
#nullable disable

using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record RelationsResult
{
    /// <summary>
    /// The collections default to empty immutable lists, so a default-constructed result holds no
    /// null lists.
    /// </summary>
    public ImmutableList<JournalElement> Elements { get; init; } = ImmutableList<JournalElement>.Empty;
    public int TotalCount { get; init; }
    public ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> Types { get; init; } = ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>>.Empty;
    public ImmutableList<string> RelationNames { get; init; } = ImmutableList<string>.Empty;
}
