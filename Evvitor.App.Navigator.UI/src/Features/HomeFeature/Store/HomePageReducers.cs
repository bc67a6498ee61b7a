/*
 * Reducers that fold global and home-page actions into HomePageState, each copying the state with
 * a with-expression that replaces one property. Company, tenant and user ids are taken from the
 * null-conditional Id of their action payloads, so a null payload sets the id to null. Dashboard
 * elements are kept per facet id, so results for different facets live side by side.
 */
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store.Actions;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Store;

public static class HomePageReducers
{
    [ReducerMethod]
    public static HomePageState OnSetCompanyAction(HomePageState state, SetCompanyAction action) =>
       state with { CompanyId = action.Company?.Id };

    [ReducerMethod]
    public static HomePageState OnSetCurrentScopeFiltersAction(HomePageState state, SetCurrentScopeFiltersAction action) =>
        state with { CurrentScopeFilters = action.ScopeFilters ?? new ScopeFilterValueDto(new List<Guid>(), new List<Guid>(), new List<Guid>(), new List<string>(), new List<Guid>()) };

    [ReducerMethod]
    public static HomePageState OnSetCurrentStorageAction(HomePageState state, SetCurrentStorageAction action) =>
         state with { TenantId = action.Storage?.Id };

    [ReducerMethod]
    public static HomePageState OnSetDashboardDocumentElementsAction(HomePageState state, SetDashboardElementsAction action)
    {
        // SetItem adds or overwrites the entry for this facet and returns a new dictionary,
        // leaving the other facets' elements unchanged.
        var elements = state.Elements.SetItem(action.FacetId, action.Elements);
        return state with { Elements = elements };
    }

    [ReducerMethod]
    public static HomePageState OnSetEvaluationWidgetSearchArgsAction(HomePageState state, SetEvaluationWidgetSearchArgsAction action) =>
        state with { EvaluationWidgetSearchArgs = action.SearchArgs };

    [ReducerMethod]
    public static HomePageState OnSetOverviewWidgetSearchArgsAction(HomePageState state, SetOverviewWidgetSearchArgsAction action) =>
        state with { OverviewWidgetSearchArgs = action.SearchArgs };

    [ReducerMethod]
    public static HomePageState OnSetUserInfoAction(HomePageState state, SetUserInfoAction action) =>
        state with { CurrentUserId = action.UserInfo?.Id };

    [ReducerMethod]
    public static HomePageState ResetState(HomePageState state, ClearAllStatesAction action) =>
        new HomePageState() { CompanyId = state.CompanyId, CurrentUserId = state.CurrentUserId };
}
