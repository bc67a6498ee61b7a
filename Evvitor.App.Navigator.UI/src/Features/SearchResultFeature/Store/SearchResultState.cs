/*
 * Fluxor feature state holding the search results, filters, options and view mode. It is replaced
 * as a whole by the reducers and never changed in place.
 */
using System.Collections.Immutable;
using Fluxor;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store;

[FeatureState(Name = "SearchResultState")]
public record SearchResultState
{
    /// <summary>
    /// These are set from the consolidated type facet in each successful search.
    /// </summary>
    public ImmutableArray<EvvitorSearchFacetValue<AggregatedFacetInfo>> AggregatedFacetInfos { get; init; } =
        ImmutableArray<EvvitorSearchFacetValue<AggregatedFacetInfo>>.Empty;

    public ImmutableArray<UserRef> AllLoadedAssignees { get; init; } =
        ImmutableArray<UserRef>.Empty;

    public ImmutableList<ElementRef> AllLoadedOrganizations { get; init; } = ImmutableList<ElementRef>.Empty;

    public ImmutableArray<EvvitorSearchResult<ElementResult>> Elements { get; init; } =
        ImmutableArray<EvvitorSearchResult<ElementResult>>.Empty;

    public bool IsLoading { get; init; } = false;

    /// <summary>
    /// A fresh parameter set is used until SetSearchParametersAction arrives.
    /// </summary>
    public SearchParameters SearchParameters { get; init; } = new SearchParameters();

    /// <summary>
    /// No initializer is given, so this stays null until a facet is selected.
    /// </summary>
    public AggregatedFacetInfo SelectedFacet { get; init; }

    /// <summary>
    /// This stays null until user info with a current storage is dispatched.
    /// </summary>
    public string StorageId { get; init; }

    public int TotalPageCount { get; init; }

    /// <summary>
    /// This holds the response's total count, or 0 when the response has none.
    /// </summary>
    public long TotalResultCount { get; init; }

    /// <summary>
    /// Grid is the initial view and is restored on reset.
    /// </summary>
    public View View { get; init; } = View.Grid;
}
