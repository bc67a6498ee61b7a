/*
 * Reacts to dispatched store actions by calling remote services, browser local storage and
 * navigation, then dispatches follow-up actions that carry the results into GlobalState. Loading
 * user info starts the main chain. It restores the cached company and user, checks both remotely,
 * picks a storage and dispatches SetCurrentStorageAction. That action then requests the timezone,
 * facets, scope filters and cultures for the storage, and the culture result ends in
 * ChangeCurrentCultureAction. SetCompanyAction and SetUserInfoAction write their payloads back to
 * local storage under the company short name taken from the URL.
 */
using System.Globalization;
using System.Text.Json;
using Blazored.LocalStorage;
using Fluxor;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Refit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Authentication;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models.Search;
using EvvitorConsolidatedTypesSearchOptions = Evvitor.App.Navigator.Models.Search.EvvitorConsolidatedTypesSearchOptions;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;

public class GlobalEffects
{
    private readonly IAuthServiceApi _authServiceApi;
    private readonly ICultureService _cultureService;
    private readonly ICustomScopeHolder _customScopeHolder;
    private readonly IState<GlobalState> _globalState;
    private readonly ILocalStorageService _localStorageService;
    private readonly ILogger<GlobalEffects> _logger;
    private readonly INavigationService _navigationService;
    private readonly INavigatorApi _navigatorApi;
    private readonly ISearchApi _searchApi;
    private readonly ISearchClient _searchClient;

    public GlobalEffects(
        INavigationService navigationService,
        IAuthServiceApi authServiceApi,
        ISearchApi searchApi,
        ICultureService cultureService,
        ILogger<GlobalEffects> logger,
        IState<GlobalState> globalState,
        ILocalStorageService localStorageService,
        ISearchClient searchClient,
        INavigatorApi navigatorApi,
        ICustomScopeHolder customScopeHolder)
    {
        _navigationService = navigationService;
        _authServiceApi = authServiceApi;
        _searchApi = searchApi;
        _globalState = globalState;
        _logger = logger;
        _localStorageService = localStorageService;
        _cultureService = cultureService;
        _searchClient = searchClient;
        _navigatorApi = navigatorApi;
        _customScopeHolder = customScopeHolder;
    }

    [EffectMethod]
    public Task OnChangeCurrentCultureAction(ChangeCurrentCultureAction action, IDispatcher dispatcher)
    {
        // The comparison uses the culture returned by TrySetCulture, not the requested LCID, so
        // state follows what the service reports and no update is dispatched when nothing changed.
        var currentCulture = _cultureService.TrySetCulture(action.NewCultureLcid);
        if (currentCulture.LCID != _globalState.Value.CurrentCulture.LCID)
        {
            dispatcher.Dispatch(new SetCurrentCultureAction(currentCulture));
        }

        return Task.CompletedTask;
    }

    [EffectMethod]
    public async Task OnGetAvailableCulturesAction(GetAvailableCulturesAction action, IDispatcher dispatcher)
    {
        // Starting empty means a failed or unsuccessful request still reaches the final dispatch,
        // with GetStorageCultureAsync choosing from an empty list.
        var cultures = ImmutableArray<EvvitorCulture>.Empty;
        try
        {
            var cultureResult = await _searchClient.GetCulturesAsync(action.CompanyId, action.StorageId);
            if (cultureResult.Success)
            {
                // Content is treated as non-null whenever Success is true.
                cultures = [.. cultureResult.Content!];
                dispatcher.Dispatch(new SetAvailableCulturesAction(cultures));
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Exception while getting cultures.");
        }

        dispatcher.Dispatch(new ChangeCurrentCultureAction((await _cultureService.GetStorageCultureAsync(cultures)).LCID));
    }

    [EffectMethod]
    public async Task OnGetFacetsAction(GetFacetsAction action, IDispatcher dispatcher)
    {
        try
        {
            var searchOptions = new EvvitorConsolidatedTypesSearchOptions(action.CompanyId, action.StorageId, action.LCID);
            var results = await _searchApi.GetConsolidatedTypesSearchResultAsync(searchOptions);
            // A failed status or empty body leaves the facets in state unchanged and logs nothing.
            if (!results.IsSuccessStatusCode || results.Content == null)
            {
                return;
            }
            var aggregatedFacets = results.Content.Facets.ConsolidatedTypeFacet.ToAggregatedFacetInfos(false);
            dispatcher.Dispatch(new SetFacetsAction(aggregatedFacets));
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Exception during GetFacetsAction");
        }
    }

    [EffectMethod]
    public async Task OnGetStorageTimezoneAction(GetStorageTimezoneAction action, IDispatcher dispatcher)
    {
        try
        {
            var storageInfoResponse = await _searchClient.GetStorageInfoAsync(action.CompanyId, action.StorageId);
            if (!storageInfoResponse.Success || storageInfoResponse.Content == null)
            {
                return;
            }

            dispatcher.Dispatch(new SetStorageTimezoneAction(storageInfoResponse.Content.TimeZoneId));
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error retrieving the timezone of the current storage");
        }
    }

    [EffectMethod]
    public async Task OnLoadSettingsAction(LoadSettingsAction action, IDispatcher dispatcher)
    {
        // This effect has no try block, so an exception from GetSettings leaves the effect instead
        // of being logged here.
        var response = await _navigatorApi.GetSettings();
        if (!response.IsSuccessStatusCode)
        {
            return;
        }

        dispatcher.Dispatch(new SetSettingsAction(response.Content));
    }


    /// <summary>
    /// The action carries no data, so the attribute names its type and the method takes only the
    /// dispatcher.
    /// </summary>
    [EffectMethod(typeof(LoadUserInfoAction))]
    public async Task OnLoadUserInfoAction(IDispatcher dispatcher)
    {
        var userInfo = UserDto.Anonymous;
        var companyShortName = _navigationService.GetCompanyShortName();
        // Read before the try block so the error route in the catch block can include it.
        var tenantId = _navigationService.GetTenantId(false);

        // A blank short name, or the "i" segment that the error route below also uses, is not
        // treated as a company.
        if (string.IsNullOrWhiteSpace(companyShortName) ||
            companyShortName == "i")
        {
            _navigationService.NavigateToNotFound();
            return;
        }

        try
        {
            // Cached values are dispatched first so state holds the last known company and user
            // while the remote calls run; the same values are compared against the remote ones
            // further down.
            var initialCompany = await LocalStorageUtils.GetCompanyAsync(_localStorageService, companyShortName);
            if (initialCompany != null)
            {
                dispatcher.Dispatch(new SetCompanyAction(initialCompany));
            }

            var initialUserInfo = await LocalStorageUtils.GetUserAsync(_localStorageService, companyShortName);
            if (initialUserInfo != null)
            {
                dispatcher.Dispatch(new SetUserInfoAction(initialUserInfo));
            }

            var getUserInfoResponse = await _authServiceApi.GetUserInfoAsync(companyShortName);

            // Unauthorized returns without navigating or logging and leaves the cached state in
            // place.
            if (getUserInfoResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return;
            }

            // Any other failed status or empty body counts as anonymous, which leads to the
            // access-denied page just below.
            userInfo = getUserInfoResponse.IsSuccessStatusCode
                ? getUserInfoResponse.Content ?? UserDto.Anonymous
                : UserDto.Anonymous;

            if (!userInfo.IsAuthenticated)
            {
                _navigationService.NavigateToAccessDenied();
                return;
            }

            var getCompanyInfoResponse = await _navigatorApi.GetCompanyInfoAsync(companyShortName);
            if (getCompanyInfoResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return;
            }

            var company = getCompanyInfoResponse.Content;
            if (!getCompanyInfoResponse.IsSuccessStatusCode || company == null)
            {
                _navigationService.NavigateToAccessDenied();
                return;
            }

            // If this request fails, userInfo keeps the storages that came with the user info; on
            // success they are replaced and sorted by Name.
            var storagesResponse = await _navigatorApi.GetEvvitorStoragesOfCompanyAsync(companyShortName);

            if (storagesResponse.IsSuccessStatusCode)
            {
                var storages = storagesResponse.Content;
                if (storages != null)
                {
                    userInfo.Storages = [.. storages.OrderBy(storage => storage.Name)];
                }
            }

            // Find returns the first match. With no TenantId in state that is the first storage by
            // name; for example, storages named "B" and "A" give "A". Otherwise only the storage
            // whose Id equals the state TenantId matches. The tenant read from the URL is not used
            // here.
            var currentStorage =
                userInfo.Storages.Find(x => string.IsNullOrWhiteSpace(_globalState.Value.TenantId) ||
                    x.Id == _globalState.Value.TenantId);

            // No storages, or none matching the state tenant, is handled as denied access.
            if (currentStorage == null)
            {
                _navigationService.NavigateToAccessDenied();
                return;
            }

            // Serialized JSON serves as a structural comparison, so the company is stored again
            // only when the remote data differs from the cache. When nothing was cached, the null
            // serializes to "null" and never matches, so the company is always dispatched.
            if (!JsonSerializer.Serialize(initialCompany).Equals(JsonSerializer.Serialize(company)))
            {
                dispatcher.Dispatch(new SetCompanyAction(company));
                dispatcher.Dispatch(new SetLogoUrlAction());
            }

            if (!JsonSerializer.Serialize(initialUserInfo).Equals(JsonSerializer.Serialize(userInfo)))
            {
                dispatcher.Dispatch(new SetUserInfoAction(userInfo));
            }

            // A tenant taken from the URL wins; otherwise the selected storage's Id is used.
            tenantId ??= currentStorage?.Id;

            // Tenant and company are written to the scoped accessor before SetCurrentStorageAction
            // starts the storage requests.
            var tenantAccessor = _customScopeHolder.GetService<ITenantAccessor>();
            tenantAccessor.TenantId = tenantId;
            tenantAccessor.CompanyId = company.Id;

            dispatcher.Dispatch(new SetCurrentStorageAction(currentStorage));

            // A failed configuration request is ignored and leaves the earlier configuration in
            // state.
            var configurationResponse = await _navigatorApi.GetConfiguration(companyShortName, tenantId);
            if (configurationResponse.IsSuccessStatusCode && configurationResponse.Content != null)
            {
                dispatcher.Dispatch(new SetConfigurationAction(configurationResponse.Content));
            }
        }
        catch (Exception exception)
        {
            // Any exception sends the user to the error page under the company and tenant. With no
            // tenant the segment is empty, so company "x" gives "x//i/error".
            _logger.LogError(exception, "Exception during LoadUserInfo");
            _navigationService.NavigateTo(
                $"{companyShortName}/{tenantId}/i/error",
                forceLoad: false, replace: false);
        }
    }

    [EffectMethod]
    public async Task OnSetCompanyAction(SetCompanyAction action, IDispatcher dispatcher)
    {
        // The key is the company short name from the current URL, matching what
        // OnLoadUserInfoAction reads back.
        await LocalStorageUtils.SetCompanyAsync(_localStorageService, _navigationService.GetCompanyShortName(),
            action.Company);
    }

    [EffectMethod]
    public Task OnSetCurrentStorageAction(SetCurrentStorageAction action, IDispatcher dispatcher)
    {
        var companyShortName = _globalState.Value.CurrentCompany?.Id;
        var tenantId = action.Storage?.Id;
        // A missing user gives an empty id instead of null for the scope filter request.
        var userId = _globalState.Value.UserInfo?.Id ?? string.Empty;

        // Four separate requests are dispatched, each handled by its own effect. Facets and
        // filters use the culture current at this moment, before the available cultures arrive and
        // may change it.
        dispatcher.Dispatch(new GetStorageTimezoneAction(companyShortName, tenantId));
        dispatcher.Dispatch(new GetFacetsAction(companyShortName, tenantId, CultureInfo.CurrentCulture.LCID));
        dispatcher.Dispatch(new GetScopeFiltersAction(userId, tenantId, CultureInfo.CurrentCulture.LCID, null));
        dispatcher.Dispatch(new GetAvailableCulturesAction(companyShortName, tenantId));

        // When the URL names no tenant, navigation adds the chosen storage so the address reflects
        // the selection.
        if (string.IsNullOrWhiteSpace(_navigationService.GetTenantId(true)))
        {
            _navigationService.NavigateTo($"{companyShortName}/{tenantId}", forceLoad: false, replace: false);
        }

        return Task.CompletedTask;
    }

    [EffectMethod]
    public async Task OnSetUserInfoAction(SetUserInfoAction action, IDispatcher dispatcher)
    {
        // Stores the user under the same company key that OnLoadUserInfoAction reads at startup.
        await LocalStorageUtils.SetUserAsync(_localStorageService, _navigationService.GetCompanyShortName(),
            action.UserInfo);
    }
}
