/*
 * Builds links to the favorites service from the configured base URL, the current company id, the
 * current culture's LCID and the current storage id, all read from the global state at call time.
 * Add-element links come from one private builder, which returns null when the base URL, company
 * id or storage id is missing. IsEnabled calls that builder with Guid.Empty only to test for that
 * null.
 */
using System;
using System.Globalization;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;

namespace Evvitor.App.Navigator.UI.Services;

public class FavoriteService : IFavoriteService
{
    private readonly IState<GlobalState> _globalState;

    public FavoriteService(IState<GlobalState> globalState)
    {
        _globalState = globalState;
    }

    public string? GetAddElementUrl(Guid elementId)
    {
        return GetFavoriteServiceAddElementUrlInternal(elementId);
    }

    public string? GetBaseUrl()
    {
        // Appends the company id directly after whatever the base URL ends with, with no separator
        // and no trimming. A missing part becomes empty text rather than null.
        return _globalState.Value.Settings?.FavoritesServiceBaseUrl?.ToString() + _globalState.Value.CurrentCompany?.Id;
    }

    public string? GetFlyoutUrl()
    {
        var favoritesServiceBaseUrl = _globalState.Value.Settings?.FavoritesServiceBaseUrl?.ToString().TrimEnd('/');
        var companyId = _globalState.Value.CurrentCompany?.Id;
        var tenantId = _globalState.Value.UserInfo?.CurrentStorage?.Id;

        // Has no null checks, so a missing part yields an empty path segment rather than a null
        // result.
        return $"{favoritesServiceBaseUrl}/{companyId}/{CultureInfo.CurrentCulture.LCID}/favorite-list/{tenantId}?targetMode=_blank";
    }

    public bool IsEnabled()
    {
        var elementFavoriteServiceBaseUrl = GetFavoriteServiceAddElementUrlInternal(Guid.Empty);

        return elementFavoriteServiceBaseUrl != null;
    }

    private string? GetFavoriteServiceAddElementUrlInternal(Guid elementId)
    {
        var favoritesServiceBaseUrl = _globalState.Value.Settings?.FavoritesServiceBaseUrl?.ToString().TrimEnd('/');
        var companyId = _globalState.Value.CurrentCompany?.Id;
        var tenantId = _globalState.Value.UserInfo?.CurrentStorage?.Id;

        if (favoritesServiceBaseUrl == null || string.IsNullOrWhiteSpace(companyId) || string.IsNullOrWhiteSpace(tenantId))
        {
            return null;
        }

        return $"{favoritesServiceBaseUrl}/{companyId}/{CultureInfo.CurrentCulture.LCID}/favorite-add-element/{tenantId}/{elementId}";
    }
}
