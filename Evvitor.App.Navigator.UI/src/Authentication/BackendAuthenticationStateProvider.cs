/*
 * Resolves the current user by calling the backend "api/user" endpoint and turning the returned
 * UserDto into a ClaimsPrincipal. Authenticated results are reused within the cache interval,
 * while anonymous results are fetched again on every call. _cachedUser and _lastUserCheck are the
 * state shared between calls. SignIn and SignOut leave the app with forced navigations to backend
 * login and logout endpoints, passing the company short name taken from the current URL.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Logging;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Authentication;

// This is a client-side AuthenticationStateProvider that uses the server to determine if the user is authenticated.
// https://docs.microsoft.com/en-us/aspnet/core/blazor/security#custom-authentication-state-provider
public class BackendAuthenticationStateProvider : AuthenticationStateProvider
{
    // After checking with the server that the user is authenticated, we can locally
    // cache it for a short time to avoid unnecessary requests to the server.
    static readonly TimeSpan _userCacheRefreshInterval = TimeSpan.FromSeconds(60);

    readonly HttpClient _httpClient;
    private readonly ILocalStorageService _localStorageService;
    readonly ILogger<BackendAuthenticationStateProvider> _logger;
    readonly NavigationManager _navigationManager;

    /// <summary>
    /// Starts anonymous: an identity with no authentication type reports IsAuthenticated as false.
    /// </summary>
    ClaimsPrincipal _cachedUser = new(new ClaimsIdentity());
    /// <summary>
    /// Set to the Unix epoch so the first GetUserAsync call always queries the server.
    /// </summary>
    DateTimeOffset _lastUserCheck = DateTimeOffset.FromUnixTimeSeconds(0);

    public BackendAuthenticationStateProvider(HttpClient httpClient, NavigationManager navigationManager,
        ILogger<BackendAuthenticationStateProvider> logger, ILocalStorageService localStorageService)
    {
        _httpClient = httpClient;
        _navigationManager = navigationManager;
        _logger = logger;
        _localStorageService = localStorageService;
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        return new AuthenticationState(await GetUserAsync());
    }

    public void SignIn()
    {
        var absoluteLoginUri = _navigationManager.ToAbsoluteUri(
            $"api/account/login?companyShortName={_navigationManager.GetCompanyShortName()}&returnUrl={Uri.EscapeDataString(_navigationManager.Uri)}");

        _navigationManager.NavigateTo(absoluteLoginUri.ToString(), true);
    }

    public async Task SignOut()
    {
        try
        {
            // The "sub" claim is null if no authenticated user was cached; any storage failure is
            // only logged so logout still happens.
            await LocalStorageUtils.RemoveUserDataAsync(_localStorageService, _navigationManager.GetCompanyShortName(),
                _cachedUser.FindFirst("sub")?.Value);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error trying to delete the user from the local storage.");
        }

        _navigationManager.NavigateTo(_navigationManager.ToAbsoluteUri("api/account/logout").ToString(), true);
    }

    async Task<ClaimsPrincipal> GetUserAsync()
    {
        var now = DateTimeOffset.Now;
        // The cache is used only within the interval and only for an authenticated user; with the
        // last check at 10:00:00, a call at 10:00:59 reuses it and one at 10:01:00 refetches.
        if (now < _lastUserCheck + _userCacheRefreshInterval)
        {
            if (_cachedUser?.Identity?.IsAuthenticated ?? false)
            {
                return _cachedUser;
            }
        }

        UserDto user = null;

        try
        {
            // Any failure here, such as a network error, a non-success status or bad JSON, is
            // logged and treated as anonymous below.
            user = await _httpClient.GetFromJsonAsync<UserDto>(_navigationManager.ToAbsoluteUri("api/user"));
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "User not found.");
        }


        if (user == null || !user.IsAuthenticated)
        {
            _cachedUser = new ClaimsPrincipal(new ClaimsIdentity());
        }
        else
        {
            // A non-empty authentication type makes IsAuthenticated true; the server-supplied name
            // and role claim types decide which claims Identity.Name and IsInRole read.
            var identity = new ClaimsIdentity(nameof(BackendAuthenticationStateProvider),
                user.NameClaimType, user.RoleClaimType);
            if (user.Claims != null)
            {
                identity.AddClaims(user.Claims.Select(claim => new Claim(claim.Type, claim.Value)));
            }

            _cachedUser = new ClaimsPrincipal(identity);
        }

        // Recorded for anonymous results too, though those never satisfy the cache check.
        _lastUserCheck = now;

        return _cachedUser;
    }
}
