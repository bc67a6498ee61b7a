using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

    #region SetLiveDataCountAction

    /// <summary>
    /// Sets the live data count in the global state.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the real-time data count displayed in the navigator,
    /// reflecting the total number of data items available.
    /// </remarks>
    /// <param name="LiveDataInfo">The live data information object.</param>
    public record SetLiveDataCountAction(LiveDataInfo LiveDataInfo);

    #endregion

    #region SetLiveDataInfoAction

    /// <summary>
    /// Sets the live data information in the global state.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the live data information displayed in the navigator,
    /// reflecting the total number of data items available.
    /// </remarks>
    /// <param name="LiveDataInfo">The live data information object.</param>
    public record SetLiveDataInfoAction(LiveDataInfo LiveDataInfo);

    #endregion

    #region SetFacetsAction

    /// <summary>
    /// Represents the action to set facets in the global state.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the facets used for filtering and refining data within the navigator.
    /// </remarks>
    /// <param name="Facets">The list of facets to set.</param>
    public record SetFacetsAction(List<AggregatedFacetInfo> Facets);

    #endregion

    #region SetSelectedFacetsAction

    /// <summary>
    /// Sets the selected facets in the navigator's global state.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the facets that are selected to those specified in the <paramref name="facets"/> hashset.
    /// </remarks>
    /// <param name="facets">A hashset of the facets that should be selected.</param>
    public record SetSelectedFacetsAction(HashSet<AggregatedFacetInfo> facets);

    #endregion

    #region SetScopeFilterVisibilityAction

    /// <summary>
    /// Represents the action to set the visibility of the scope filter.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to toggle the visibility of the scope filter component in the navigator's UI.
    /// </remarks>
    /// <param name="IsVisible">A boolean value indicating whether the scope filter should be visible.</param>
    public record SetScopeFilterVisibilityAction(bool IsVisible);

    #endregion

    #region SetSettingsAction

    /// <summary>
    /// Sets the navigator settings in the global state.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the navigator settings in the global state.
    /// </remarks>
    /// <param name="Settings">The navigator settings to set.</param>
    public record SetSettingsAction(SettingsDto Settings);

    #endregion

    #region SetLogoUrlAction

    /// <summary>
    /// Sets the logo URL for the application.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the logo URL used throughout the navigator's UI.
    /// </remarks>
    public record SetLogoUrlAction();

    #endregion

    #region SetUserInfoAction

    /// <summary>
    /// Sets the global user info into global application state management.
    /// </summary>
    /// <param name="UserInfo">The user info object containing the user's details.</param>
    public record SetUserInfoAction(UserDto UserInfo);

    #endregion

    #region SetTenantIdAction

    /// <summary>
    /// Sets the tenant ID for the navigator application.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the tenant ID used across the navigator's global state
    /// and UI, reflecting the current tenant context for the logged-in user.
    /// </remarks>
    public record SetTenantIdAction(string TenantId);

    #endregion

    #region SetStorageTimezoneAction

    /// <summary>
    /// Sets the storage timezone in the global state.
    /// </summary>
    /// <remarks>
    /// This action is dispatched to update the current storage timezone used Evvitor storage within the navigator application.
    /// </remarks>
    /// <param name="StorageTimezone">The timezone string to set, e.g. 'GMT 0', 'CST 5 DST'.</param>
    public record SetStorageTimezoneAction(string StorageTimezone);

    #endregion
