/*
 * Fluxor reducers that each turn one global action into the next GlobalState, mostly by copying
 * the state with `with` and replacing one property. Two reducers change objects already in the
 * state (facet selection flags and the current storage name) and then return a copied record. The
 * storage reducers resolve the current storage against UserInfo.Storages by Id.
 */
using Fluxor;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;

public static class GlobalReducers
{
    [ReducerMethod]
    public static GlobalState OnGlobalAppStateSetCurrentCultureAction(GlobalState state,
        SetCurrentCultureAction action) => state with { CurrentCulture = action.Culture };

    /// <summary>
    /// The count action, the info action and the load action all replace the whole LiveDataInfo in
    /// the same way.
    /// </summary>
    [ReducerMethod]
    public static GlobalState OnGlobalAppStateSetLiveDataCountAction(GlobalState state, SetLiveDataCountAction action)
        => state with { LiveDataInfo = action.LiveDataInfo };

    [ReducerMethod]
    public static GlobalState OnGlobalAppStateSetLiveDataInfoAction(GlobalState state, SetLiveDataInfoAction action)
        => state with { LiveDataInfo = action.LiveDataInfo };

    [ReducerMethod]
    public static GlobalState OnLoadLiveDataAction(GlobalState state, LoadLiveDataAction action)
        => state with { LiveDataInfo = action.LiveDataInfo };

    /// <summary>
    /// Selects at most one facet by FacetId; a null facet clears every selection. The facet objects
    /// are changed in place, and the same collection is put back.
    /// </summary>
    [ReducerMethod]
    public static GlobalState OnSelectFacetAction(GlobalState state, SelectFacetAction action)
    {
        var facets = state.Facets;
        foreach (var facet in facets)
        {
            // Example: facets with Ids A, B and C and an action facet with Id B leave only B
            // selected.
            facet.IsSelected = facet.FacetId == action.Facet?.FacetId;
        }

        // Facets is the same collection reference as before, so only the enclosing state record is
        // new.
        return state with { Facets = facets };
    }

    [ReducerMethod]
    public static GlobalState OnSetAvailableCulturesAction(GlobalState globalState, SetAvailableCulturesAction action) =>
        globalState with { AvailableCultures = [.. action.Cultures] };

    [ReducerMethod]
    public static GlobalState OnSetCompanyAction(GlobalState state, SetCompanyAction action) =>
        state with { CurrentCompany = action.Company };

    [ReducerMethod]
    public static GlobalState OnSetConfigurationAction(GlobalState state, SetConfigurationAction action) =>
        state with { Configuration = action.Configuration };

    [ReducerMethod]
    public static GlobalState OnSetCurrentScopeFiltersAction(GlobalState state, SetCurrentScopeFiltersAction action)
        => state with { CurrentScopeFilters = action.ScopeFilters };

    /// <summary>
    /// Changes the storage name on the existing object and returns a new state instance, so
    /// subscribers comparing by reference see the change.
    /// </summary>
    [ReducerMethod]
    public static GlobalState OnSetCurrentStorageAction(GlobalState state, SetCurrentStorageNameAction action)
    {
        if (state.UserInfo?.CurrentStorage != null)
        {
            state.UserInfo.CurrentStorage.Name = action.Name;
        }

        // `with { }` is a shallow copy, so the new state shares the same UserInfo object.
        return state with { };
    }

    /// <summary>
    /// CurrentStorage is taken from UserInfo.Storages by Id rather than from the action, so it is
    /// the list's own instance. Example: storages s1 and s2 with an action storage whose Id is s2
    /// give CurrentStorage = s2 from the list. A null UserInfo or an unknown Id returns the state
    /// unchanged.
    /// </summary>
    [ReducerMethod]
    public static GlobalState OnSetCurrentStorageAction(GlobalState state, SetCurrentStorageAction action) =>
        state.UserInfo?.Storages.Find(storage => storage.Id == action.Storage?.Id) is not { } storage
            ? state
            : state with { UserInfo = state.UserInfo with { CurrentStorage = storage } };

    [ReducerMethod]
    public static GlobalState OnSetFacetsAction(GlobalState state, SetFacetsAction action) =>
        state with { Facets = [.. action.Facets] };

    [ReducerMethod]
    public static GlobalState OnSetPersonalSettingsWidgetVisibilityAction(GlobalState state,
        SetScopeFilterVisibilityAction action) => state with { PersonalSettingsWidgetIsVisible = action.IsVisible };

    [ReducerMethod]
    public static GlobalState OnSetSettingsAction(GlobalState state, SetSettingsAction action) =>
        state with { Settings = action.Settings };

    [ReducerMethod]
    public static GlobalState OnSetStorageTimezoneAction(GlobalState state, SetStorageTimezoneAction action) =>
        state with { CurrentStorageTimezone = action.StorageTimezone };

    [ReducerMethod]
    public static GlobalState OnSetTenantIdAction(GlobalState state, SetTenantIdAction action)
    {
        // With an empty tenant the first storage is chosen; with no match CurrentStorage becomes
        // null. UserInfo is assumed non-null here.
        var currentStorage = state.UserInfo.Storages.FirstOrDefault(storage =>
            string.IsNullOrWhiteSpace(action.TenantId) || storage.Id == action.TenantId);

        var userInfo = state.UserInfo with { CurrentStorage = currentStorage };

        // TenantId is stored even when no storage matched it.
        return state with { TenantId = action.TenantId, UserInfo = userInfo };
    }

    [ReducerMethod]
    public static GlobalState OnSetUserInfoAction(GlobalState state, SetUserInfoAction action) =>
        state with { UserInfo = action.UserInfo };

    /// <summary>
    /// Keeps company, culture, settings and user across a reset; everything else returns to its
    /// defaults.
    /// </summary>
    [ReducerMethod]
    public static GlobalState ResetState(GlobalState state, ClearAllStatesAction action)
        => new GlobalState()
        {
            CurrentCompany = state.CurrentCompany,
            CurrentCulture = state.CurrentCulture,
            Settings = state.Settings,
            UserInfo = state.UserInfo
        };
}
