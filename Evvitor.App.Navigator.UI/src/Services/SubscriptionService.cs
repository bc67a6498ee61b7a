/*
 * Wraps the subscription API client for the UI. Each public method forwards ids and request DTOs
 * to the API and checks the HTTP status. A failure is logged with Serilog and turned into false or
 * null; a success is turned into true or into view models built with the ToViewModel and
 * ToReference extensions, with paged results wrapped together with their total counts. The Fluxor
 * global state supplies the settings, current company and current storage used to build the
 * add-element URL, and whether that URL can be built also decides IsEnabled. A feature flag
 * decides whether named groups may be created.
 */
using System.Collections.Immutable;
using System.Globalization;
using Fluxor;
using Microsoft.Net.Http.Headers;
using Serilog;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.Subscriptions.Api;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using User = Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models.User;

namespace Evvitor.App.Navigator.UI.Services;

public class SubscriptionService : ISubscriptionService
{
    /// <summary>
    /// Page size used by the owner and user listing methods when the caller passes 0.
    /// </summary>
    private const int GROUPOVERVIEW_PAGESIZE = 20;
    private readonly IFeatureService _featureService;
    /// <summary>
    /// Read each time the add-element URL is built, so the URL follows the company and storage
    /// current at call time rather than at construction.
    /// </summary>
    private readonly IState<GlobalState> _globalState;
    private readonly ISubscriptionApi _subscriptionApi;

    public SubscriptionService(IState<GlobalState> globalState, ISubscriptionApi subscriptionApi,
        IFeatureService featureService)
    {
        _globalState = globalState;
        _subscriptionApi = subscriptionApi;
        _featureService = featureService;
    }

    /// <summary>
    /// Returns true only for a success status code; the response body is never inspected.
    /// </summary>
    public async Task<bool> AddSubscription(AddSubscriptionsRequest request)
    {
        var response = await _subscriptionApi.AddSubscription(
            request.CompanyId,
            request.TenantId,
            request.AddSubscriptionsRequestDto);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error adding subscription to the groups.");
            return false;
        }

        return true;
    }

    public async Task<string?> CreateSubscriptionGroup(CreateSubscriptionGroupRequest request)
    {
        // Without the flag, only Named groups are refused, and the API is never called for them.
        // Other group types pass through, and so does a null DTO, because its null Type does not
        // equal Named.
        if (!_featureService.IsActivated("navigator-enableadvancedsubscriptionservice")
            && request.CreateSubscriptionGroupRequestDto?.Type == SubscriptionGroupType.Named)
        {
            Log.Error("Selected operation not available for available subscription.");
            return null;
        }
        var response = await _subscriptionApi.CreateSubscriptionGroup(
                request.CompanyId,
                request.TenantId,
                request.CreateSubscriptionGroupRequestDto);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error adding subscription to the groups.");
            return null;
        }

        // The new group id is the last path segment of the Location header. For example,
        // ".../groups/abc" gives "abc".
        return response.Headers.GetValues(HeaderNames.Location).First().Split('/').Last();
    }

    public async Task<bool> DeleteSubscription(string companyId, string tenantId, string subscriptionGroupId,
        string subscriptionId)
    {
        var response = await _subscriptionApi.DeleteSubscription(companyId, tenantId, subscriptionGroupId,
            subscriptionId);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error removing subscription from the group.");
            return false;
        }

        return true;
    }

    public async Task<bool> DeleteSubscriptionGroup(string companyId, string tenantId, string subscriptionGroupId)
    {
        var response =
            await _subscriptionApi.DeleteSubscriptionGroup(companyId, tenantId, subscriptionGroupId);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error removing subscription group.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null when the base URL, company or storage is unavailable.
    /// </summary>
    public string? GetAddElementUrl(Guid elementId)
    {
        return GetSubscriptionServiceAddElementUrlInternal(elementId);
    }

    public async Task<ImmutableList<SubscriptionGroup>?> GetPinnedSubscriptionGroupsForUser(string companyId,
        string tenantId, string cultureName)
    {
        var response =
            await _subscriptionApi.GetPinnedSubscriptionGroupsForUser(companyId, tenantId, cultureName);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error getting pinned subscription groups.");
            return null;
        }

        // Pinned groups are mapped one by one and keep the order the API returned them in.
        return response.Content.Values.Select(x => x.ToViewModel()).ToImmutableList();
    }

    public async Task<ImmutableList<ImmutableList<UiElement>>?> GetSubscriptionGroupFilters(string? companyId,
        string? tenantId, string? subscriptionGroupId, string cultureName)
    {
        // Substituted for a missing name or type, so every UiElement carries a non-null Name and
        // Type.
        var placeholder = "???";
        var response = await _subscriptionApi
            .GetSubscriptionGroupFilters(companyId, tenantId, subscriptionGroupId, cultureName);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error getting extended filters.");
            return null;
        }

        // Builds one inner list per inner collection in the response. Each element's Id must parse
        // as a GUID, or Guid.Parse throws. A null Content or Values yields null, the same as a
        // failed request.
        return response.Content?.Values?
            .Select(x => x.Select(y => UiElement.Empty with
            {
                ContainerId = Guid.Parse(y.Id),
                Name = y.Name ?? placeholder,
                Type = y.Type ?? placeholder,
                TypeName = y.TypeName
            }).ToImmutableList())
            .ToImmutableList();
    }

    public async Task<ValueCollection<User>?> GetSubscriptionGroupOwners(string companyId, string tenantId,
        string subscriptionGroupId, string? searchText = null, int pageSize = 0, int page = 1)
    {
        // A pageSize of 0 means the default of 20; any other value, including a negative one, is
        // sent unchanged, with page defaulting to 1.
        pageSize = pageSize == 0 ? GROUPOVERVIEW_PAGESIZE : pageSize;
        var getUsersRequest = new GetSubscriptionGroupUsersRequest
        {
            Paging = new Paging { Page = page, PageSize = pageSize },
            SearchText = searchText
        };
        var response =
            await _subscriptionApi.GetSubscriptionGroupOwners(companyId, tenantId, subscriptionGroupId, getUsersRequest);
        // A success status with an empty body is also treated as failure, so the logged Error may
        // be null here.
        if (!response.IsSuccessStatusCode || response.Content == null)
        {
            Log.Error(response.Error, "Error retrieving group owners.");
            return null;
        }

        return new ValueCollection<User>
        {
            TotalCount = response.Content.TotalCount,
            Values = response.Content.Values.Select(x => x.ToViewModel()).ToImmutableList()
        };
    }

    public async Task<ValueCollection<SubscriptionGroup>?> GetSubscriptionGroups(GetSubscriptionGroupsRequest request)
    {
        // Defaults are filled in only when a filter object exists; a null filter is sent to the
        // API as is.
        if (request.GetSubscriptionGroupsRequestDto.SubscriptionGroupFilter != null)
        {
            if (request.GetSubscriptionGroupsRequestDto.SubscriptionGroupFilter.Types
                    .IsEmpty)
            {
                // The records are immutable, so each nesting level is rebuilt with a
                // with-expression. An empty Types list becomes Named plus the enum's default
                // value.
                request = request with
                {
                    GetSubscriptionGroupsRequestDto = request.GetSubscriptionGroupsRequestDto with
                    {
                        SubscriptionGroupFilter =
                            request.GetSubscriptionGroupsRequestDto.SubscriptionGroupFilter with
                            {
                                Types = ImmutableList.Create(SubscriptionGroupType.Named,
                                    default(SubscriptionGroupType))
                            }
                    }
                };
            }

            // This check reads the request as possibly already updated above, so one call can
            // receive both the Types and the Ownerships defaults. An empty Ownerships list becomes
            // User only.
            if (request.GetSubscriptionGroupsRequestDto.SubscriptionGroupFilter.Ownerships
                    .IsEmpty)
            {
                request = request with
                {
                    GetSubscriptionGroupsRequestDto = request.GetSubscriptionGroupsRequestDto with
                    {
                        SubscriptionGroupFilter =
                            request.GetSubscriptionGroupsRequestDto.SubscriptionGroupFilter with
                            {
                                Ownerships =
                                    ImmutableList.Create(SubscriptionGroupOwnership.User)
                            }
                    }
                };
            }
        }

        var response =
            await _subscriptionApi.GetSubscriptionGroups(request.CompanyId, request.TenantId,
                    request.GetSubscriptionGroupsRequestDto);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error retrieving subscription groups.");
            return null;
        }

        // Unlike the owner and user methods, a null Content is not checked here before its
        // TotalCount and Values are read.
        return new ValueCollection<SubscriptionGroup>
        {
            TotalCount = response.Content.TotalCount,
            Values = response.Content.Values.Select(x => x.ToViewModel()).ToImmutableList()
        };
    }

    public async Task<ImmutableList<string>?> GetSubscriptionGroupsForSubscription(string? companyId,
        string? tenantId, string? cultureName, string? elementId)
    {
        var response = await _subscriptionApi
            .GetSubscriptionGroupsForElementId(companyId, tenantId, cultureName, elementId);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error retrieving subscription groups for the given element.");
            return null;
        }

        // The API's list of strings is returned directly, without mapping.
        return response.Content.Values;
    }

    public async Task<ValueCollection<User>?> GetSubscriptionGroupUsers(string companyId, string tenantId,
        string subscriptionGroupId, string? searchText = null, int pageSize = 0, int page = 1)
    {
        // Same paging rule as for owners: 0 selects the default of 20.
        pageSize = pageSize == 0 ? GROUPOVERVIEW_PAGESIZE : pageSize;
        var getUsersRequest = new GetSubscriptionGroupUsersRequest
        {
            Paging = new Paging { Page = page, PageSize = pageSize },
            SearchText = searchText
        };
        var response =
            await _subscriptionApi.GetSubscriptionGroupUsers(companyId, tenantId, subscriptionGroupId, getUsersRequest);
        if (!response.IsSuccessStatusCode || response.Content == null)
        {
            Log.Error(response.Error, "Error retrieving group users.");
            return null;
        }

        return new ValueCollection<User>
        {
            TotalCount = response.Content.TotalCount,
            Values = response.Content.Values.Select(x => x.ToViewModel()).ToImmutableList()
        };
    }

    public async Task<FacetedValueCollection<UserRef, SubscriptionElement>?> GetSubscriptions(
        Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.Request.GetSubscriptionsRequest request)
    {
        var response =
            await _subscriptionApi.GetSubscriptions(request.CompanyId, request.TenantId, request.GroupId,
                    request.GetSubscriptionsRequestDto);

        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error retrieving subscriptions.");
            return null;
        }

        // Participants are reduced to references via ToReference, while ElementTypes is passed
        // through unchanged from the response.
        return new FacetedValueCollection<UserRef, SubscriptionElement>
        {
            TotalCount = response.Content.TotalCount,
            Values = response.Content.Values.Select(x => x.ToViewModel()).ToImmutableList(),
            Participants = response.Content.Participants.Select(x => x.ToReference()).ToImmutableList(),
            ElementTypes = response.Content.ElementTypes
        };
    }

    public bool IsEnabled()
    {
        // The feature counts as enabled exactly when the add-element URL can be built. Guid.Empty
        // serves only as a probe, since just the null check matters.
        return GetSubscriptionServiceAddElementUrlInternal(Guid.Empty) != null;
    }

    /// <summary>
    /// Returns true only for a success status code; nothing from the body is used.
    /// </summary>
    public async Task<bool> PinSubscriptionGroupForUser(string companyId, string tenantId, string subscriptionGroupId)
    {
        var response = await _subscriptionApi.PinSubscriptionGroupForUser(
            companyId,
            tenantId,
            subscriptionGroupId);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error pinning the subscription group.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirror of pinning: false on a failed status, true otherwise.
    /// </summary>
    public async Task<bool> UnpinSubscriptionGroupForUser(string companyId, string tenantId,
        string subscriptionGroupId)
    {
        var response = await _subscriptionApi.UnpinSubscriptionGroupForUser(
            companyId,
            tenantId,
            subscriptionGroupId);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error unpinning the subscription group.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the API's updated group DTO as is, with no view-model mapping, or null on failure.
    /// </summary>
    public async Task<SubscriptionGroupDto?> UpdateSubscriptionGroup(UpdateSubscriptionGroupRequest request)
    {
        var response = await _subscriptionApi.UpdateSubscriptionGroup(
            request.CompanyId,
            request.TenantId,
            request.GroupId,
            request.PatchDto);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error updating the subscription group.");
            return null;
        }

        return response.Content;
    }

    private string? GetSubscriptionServiceAddElementUrlInternal(Guid elementId)
    {
        // Trailing slashes are trimmed so the join below never produces a double slash. The value
        // is null when Settings or the URL itself is null.
        var baseUrl = _globalState.Value.Settings?.FavoritesServiceBaseUrl?.ToString().TrimEnd('/');
        var companyId = _globalState.Value.CurrentCompany?.Id;
        var tenantId = _globalState.Value.UserInfo?.CurrentStorage?.Id;
        // Whitespace-only company or storage ids count as missing, just like null.
        if (baseUrl == null || string.IsNullOrWhiteSpace(companyId) || string.IsNullOrWhiteSpace(tenantId))
        {
            return null;
        }

        // For example, base "B/" trimmed to "B", company "c1", the current culture en-US (LCID
        // 1033) and storage "t1" give "B/c1/1033/favorite-add-element/t1/" followed by the element
        // GUID in its default hyphenated form.
        return $"{baseUrl}/{companyId}/{CultureInfo.CurrentCulture.LCID}/favorite-add-element/{tenantId}/{elementId}";
    }
}
