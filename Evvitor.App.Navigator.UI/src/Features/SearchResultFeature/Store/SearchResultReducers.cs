/*
 * Pure reducers that copy each dispatched payload into a new SearchResultState using "with". Each
 * reducer changes only its own properties, and ClearAllStatesAction restores every default.
 */
using System.Collections.Immutable;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store;

public static class SearchResultReducers
{
    [ReducerMethod]
    public static SearchResultState OnSelectFacetAction(SearchResultState state, SelectFacetAction action)
    {
        // Replaces the selected facet with the action's facet, including null.
        return state with { SelectedFacet = action.Facet };
    }

    [ReducerMethod]
    public static SearchResultState OnSetAllLoadedAssigneesAction(SearchResultState state,
        SetAllLoadedAssigneesAction action)
    {
        return state with
        {
            AllLoadedAssignees = [.. action.Assignees]
        };
    }

    [ReducerMethod]
    public static SearchResultState OnSetAllRelatedOrganizationsAction(SearchResultState state,
        SetAllRelatedOrganizationsAction action)
    {
        return state with
        {
            AllLoadedOrganizations = [.. action.Organizations]
        };
    }

    [ReducerMethod]
    public static SearchResultState OnSetElementsAction(SearchResultState state, SetElementsAction action)
    {
        // Elements and TotalResultCount are updated together, so the count always matches the
        // latest element set.
        return state with
        {
            Elements = [.. action.Elements],
            TotalResultCount = action.TotalCount
        };
    }

    [ReducerMethod]
    public static SearchResultState OnSetInfoTypeFiltersAction(SearchResultState state, SetInfoTypeFiltersAction action)
    {
        return state with
        {
            AggregatedFacetInfos = [.. action.AggregatedFacets]
        };
    }

    [ReducerMethod]
    public static SearchResultState OnSetIsLoadingAction(SearchResultState state, SetIsLoadingAction action)
    {
        return state with
        {
            IsLoading = action.IsLoading
        };
    }

    [ReducerMethod]
    public static SearchResultState OnSetSearchParametersAction(SearchResultState state,
        SetSearchParametersAction action)
    {
        return state with
        {
            SearchParameters = action.SearchParameters
        };
    }

    [ReducerMethod]
    public static SearchResultState OnSetUserInfoAction(SearchResultState state,
        SetUserInfoAction action)
    {
        return state with
        {
            StorageId = action.UserInfo?.CurrentStorage?.Id
        };
    }

    [ReducerMethod]
    public static SearchResultState OnSetViewAction(SearchResultState state, SetViewAction action)
    {
        return state with
        {
            View = action.View
        };
    }

    [ReducerMethod]
    public static SearchResultState ResetState(SearchResultState state, ClearAllStatesAction action)
    {
        // The state is rebuilt from its initializers, so View returns to Grid and every collection
        // is emptied.
        return new SearchResultState();
    }
}
