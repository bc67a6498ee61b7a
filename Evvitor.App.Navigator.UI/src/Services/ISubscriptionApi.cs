/*
 * Refit client contract for subscriptions and subscription groups, with each call scoped by
 * company and tenant query parameters. Several operations share a route and differ only by HTTP
 * verb: Subscriptions takes PUT to add, POST to list and DELETE to remove; SubscriptionGroups
 * takes POST to create, PATCH to update and DELETE to remove; the pin route takes POST and DELETE.
 * Lookups are POSTs that send their filters as a body or as query values.
 */
#nullable disable
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.Request;
using Evvitor.App.Navigator.Models.Subscriptions.Api;
using static Evvitor.App.Navigator.Models.Subscriptions.Api.AddSubscriptionsRequest;
using static Evvitor.App.Navigator.Models.Subscriptions.Api.CreateSubscriptionGroupRequest;
using static Evvitor.App.Navigator.Models.Subscriptions.Api.GetSubscriptionGroupsRequest;
using static Evvitor.App.Navigator.Models.Subscriptions.Api.UpdateSubscriptionGroupRequest;
using Evvitor.App.Navigator.UI.Pages;

using System.Net.Http.Json;

namespace Evvitor.App.Navigator.UI.Services;

public interface ISubscriptionApi
{
    [Put(Urls.Subscriptions)]
    Task<IApiResponse<SubscriptionGroupDto>> AddSubscription(
        [Query] string companyId, [Query] string tenantId, [Body] AddSubscriptionsDto subscriptions);

    /// <summary>
    /// Returns the non-generic IApiResponse, so no content is deserialized and callers can only
    /// check the status.
    /// </summary>
    [Post(Urls.SubscriptionGroups)]
    Task<IApiResponse> CreateSubscriptionGroup(
        [Query] string companyId, [Query] string tenantId,
        [Body] CreateSubscriptionGroupDto subscriptionGroup);

    /// <summary>
    /// The group id and the subscription id both go in the query string, and the response content
    /// is read as a bool.
    /// </summary>
    [Delete(Urls.Subscriptions)]
    Task<IApiResponse<bool>> DeleteSubscription([Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId, [Query] string subscriptionId);
    
    [Delete(Urls.SubscriptionGroups)]
    Task<IApiResponse<bool>> DeleteSubscriptionGroup([Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId);

    [Post(Urls.SubscriptionGroupsUserSettings)]
    Task<IApiResponse<PinnedSubscriptionGroupsDto>> GetPinnedSubscriptionGroupsForUser(
        [Query] string companyId, [Query] string tenantId, [Query] string cultureName);

    [Post(Urls.SubscriptionGroupsFilters)]
    Task<IApiResponse<ExtendedFilterDto>> GetSubscriptionGroupFilters(
        [Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId,
        [Query] string cultureName);

    /// <summary>
    /// Owners and GetSubscriptionGroupUsers take the same GetSubscriptionGroupUsersRequest body
    /// type and return the same ValueCollection of UserDto; only the route differs.
    /// </summary>
    [Post(Urls.SubscriptionGroupsOwners)]
    Task<IApiResponse<ValueCollection<UserDto>>> GetSubscriptionGroupOwners(
        [Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId,
        [Body] GetSubscriptionGroupUsersRequest request);

    [Post(Urls.SubscriptionGroupsGet)]
    Task<IApiResponse<ValueCollection<SubscriptionGroupDto>>> GetSubscriptionGroups(
        [Query] string companyId, [Query] string tenantId,
        [Body] GetSubscriptionGroupsDto request);

    [Post(Urls.SubscriptionsGetGroups)]
    Task<IApiResponse<SubscriptionWithSubscriptionGroupDto>> GetSubscriptionGroupsForElementId(
        [Query] string companyId, [Query] string tenantId, [Query] string cultureName,
        [Query] string elementId);

    [Post(Urls.SubscriptionGroupsUsers)]
    Task<IApiResponse<ValueCollection<UserDto>>> GetSubscriptionGroupUsers(
        [Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId,
        [Body] GetSubscriptionGroupUsersRequest request);

    /// <summary>
    /// GetSubscriptionsDto is written through its containing type because GetSubscriptionsRequest
    /// has no using static import, unlike the other request types. The response is a faceted
    /// collection over UserDto and SubscriptionDto.
    /// </summary>
    [Post(Urls.Subscriptions)]
    Task<IApiResponse<FacetedValueCollection<UserDto, SubscriptionDto>>> GetSubscriptions(
        [Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId,
        [Body] GetSubscriptionsRequest.GetSubscriptionsDto request);

    /// <summary>
    /// Pin and unpin share a route and differ only by verb. Neither sends a body, and the group id
    /// travels in the query string.
    /// </summary>
    [Post(Urls.SubscriptionGroupsPin)]
    Task<IApiResponse<bool>> PinSubscriptionGroupForUser(
        [Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId);

    [Delete(Urls.SubscriptionGroupsPin)]
    Task<IApiResponse<bool>> UnpinSubscriptionGroupForUser(
        [Query] string companyId, [Query] string tenantId, [Query] string subscriptionGroupId);

    /// <summary>
    /// A PATCH whose body holds the changes for the group named by subscriptionGroupId.
    /// </summary>
    [Patch(Urls.SubscriptionGroups)]
    Task<IApiResponse<SubscriptionGroupDto>> UpdateSubscriptionGroup(
        [Query] string companyId, [Query] string tenantId,
        [Query] string subscriptionGroupId, [Body] PatchSubscriptionGroupDto request);
}
