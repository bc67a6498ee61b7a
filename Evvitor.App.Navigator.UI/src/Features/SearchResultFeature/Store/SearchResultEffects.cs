/*
 * Runs a search when a SearchElementsAction is dispatched and fans the response out as several
 * state-update actions. It reads the storage, company, facets and scope filters from the global
 * state and combines them with the action's parameters into one request to the search API. It runs
 * only after the global facets are loaded. On success it dispatches the info-type filters,
 * assignees, organizations and elements in that order, and the reducers store each one. On failure
 * it only logs, so earlier results stay in place.
 */
using Fluxor;
using Refit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store;

/// <summary>
/// The Fluxor effect class receives the search result state, the global state and the search API
/// through its primary constructor.
/// </summary>
public class SearchResultEffects(
    IState<SearchResultState> state,
    IState<GlobalState> globalState,
    ISearchApi searchApi)
{
    private readonly IState<GlobalState> _globalState = globalState;
    private readonly ISearchApi _searchApi = searchApi;
    private readonly IState<SearchResultState> _state = state;

    [EffectMethod]
    public async Task OnSearchElementsAction(SearchElementsAction action, IDispatcher dispatcher)
    {
        if (action.SearchParameters == null)
        {
            // Without parameters there is nothing to search, so no loading state is entered and no
            // request is sent.
            return;
        }

        // We wait for the facets info to be loaded in the global state before proceeding      
        if (_globalState.Value.Facets.IsDefaultOrEmpty)
        {
            await Task.Delay(300); // Wait 300ms before trying to dispatch the action again
            // Dispatching the same action again makes this effect run once more after the delay,
            // so the search starts once the facets are present.
            dispatcher.Dispatch(action);
            return;
        }

        // The scope is disposed when the method returns, including the early return after a failed
        // request.
        using var _ = new LoadingScope(dispatcher);

        var searchTerm = action.SearchParameters.SearchTerm;

        // Arguments are positional, so the order must match the parameter list of
        // CreateEvvitorSearchOptions.
        var evvitorSearchOptions = SearchUtils.CreateEvvitorSearchOptions(
            _globalState.Value.UserInfo.CurrentStorage.Id, // Storage Id
            _globalState.Value.CurrentCompany.Id, // Current Company Id
            System.Globalization.CultureInfo.CurrentCulture.LCID, // Current Culture LCID
            action.SearchParameters.PageSize, // Page Size
            action.SearchParameters.PageIndex, // Page Index
            action.SearchParameters.SortBy, // Sort By
            true, // Validate Permissions
            action.SearchParameters.FacetId, // Selected Facet Id
            _globalState.Value.Facets.ToList(), // All Facets
            action.SearchParameters.UseScopeFilters, // Use Scope Filters
            _globalState.Value.CurrentScopeFilters, // Current Scope Filters
            action.SearchParameters.ValidFrom.LowerBound, // Valid From Lower Bound
            action.SearchParameters.ValidFrom.UpperBound, // Valid From Upper Bound
            action.SearchParameters.InfoTypeFilterValues, // Info Type Filter Values
            action.SearchParameters.Organizations, // Organizations
            action.SearchParameters.Assignees.Responsibles, // Responsibles
            action.SearchParameters.Assignees.Authors, // Authors
            action.SearchParameters.SelectedStates, // Selected States
            action.SearchParameters.SearchTerm, // Search Term
            true,
            true,
            true,
            false,
            true,
            AreaType.Default,
            action.SearchParameters.SortOrder
        );

        // Refit returns a response object rather than throwing, so the status must be checked
        // before Content is used.
        var searchResultsResponse = await _searchApi.GetSearchResultAsync(evvitorSearchOptions);

        if (!searchResultsResponse.IsSuccessStatusCode)
        {
            Serilog.Log.Error(searchResultsResponse.Error,
                "Error when retrieving elements with query model: {Query}", searchTerm);
            // No actions are dispatched here, so the state keeps the previous results.
            return;
        }

        // Content is taken as non-null once the status code is successful.
        var searchResults = searchResultsResponse.Content!;

        // Each aggregated facet is paired with its count, and a missing count becomes 0.
        var aggregatedFacetInfos = searchResults.Facets.ConsolidatedTypeFacet
            .ToAggregatedFacetInfos(true)
            .Select(x => new EvvitorSearchFacetValue<AggregatedFacetInfo>(x, x.Count.GetValueOrDefault())).ToList();

        dispatcher.Dispatch(new SetInfoTypeFiltersAction(aggregatedFacetInfos));

        var assignees = searchResults.Facets.ParticipantsFacet.Select(x => x.Value)
            .ToList();
        dispatcher.Dispatch(new SetAllLoadedAssigneesAction(assignees));

        // DistinctBy keeps the first organization for each ContainerId. For example, two entries
        // with ContainerId "A" become one.
        var organizations = searchResults.Facets.OrganizationsFacet.Select(x => x.Value)
            .DistinctBy(x => x.ContainerId)
            .ToList();
        dispatcher.Dispatch(new SetAllRelatedOrganizationsAction(organizations.ToList()));
        // A missing total count is stored as 0.
        dispatcher.Dispatch(new SetElementsAction(searchResults.Values, searchResults.TotalCount.GetValueOrDefault()));
    }
}
