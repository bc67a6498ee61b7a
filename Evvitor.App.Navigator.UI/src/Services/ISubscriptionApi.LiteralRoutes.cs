/*
 * Declares the subscription service's HTTP endpoints as a Refit interface, so the client is
 * generated from the route attributes instead of being written by hand. Every call passes company
 * and tenant scope as the company-id and tenant-id request headers. Route placeholders such as
 * {subscriptionGroupId} are filled from the parameters of the same name. Results come back as
 * IApiResponse, so callers check the status and content instead of catching exceptions for error
 * statuses.
 */
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.Request;
using Evvitor.App.Navigator.Models.Subscriptions.Api;

namespace Evvitor.App.Navigator.UI.Services;

public interface ISubscriptionApi
{
    /// <summary>
    /// The subscriptions DTO is sent in a POST, and the response content is read as a
    /// SubscriptionGroupDto.
    /// </summary>
    [Post("/api/subscription/subscriptions")]
    Task<IApiResponse<SubscriptionGroupDto>> AddSubscription([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, AddSubscriptionsRequest.AddSubscriptionsDto subscriptions);

    /// <summary>
    /// Returns the untyped IApiResponse, so the caller gets the status but no deserialized body.
    /// </summary>
    [Post("/api/subscription/subscriptiongroups")]
    Task<IApiResponse> CreateSubscriptionGroup([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, CreateSubscriptionGroupRequest.CreateSubscriptionGroupDto subscriptionGroup);

    /// <summary>
    /// Both ids fill route segments, so the subscription is addressed inside its group, and the
    /// bool body carries the result.
    /// </summary>
    [Delete("/api/subscription/subscriptiongroups/{subscriptionGroupId}/subscriptions/{subscriptionId}")]
    Task<IApiResponse<bool>> DeleteSubscription([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId, string subscriptionId);

    [Delete("/api/subscription/subscriptiongroups/{subscriptionGroupId}")]
    Task<IApiResponse<bool>> DeleteSubscriptionGroup([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId);

    /// <summary>
    /// cultureName matches no placeholder and has no header attribute, so Refit sends it as a
    /// query-string parameter.
    /// </summary>
    [Get("/api/subscription/users/pinnedsubscriptiongroups")]
    Task<IApiResponse<PinnedSubscriptionGroupsDto>> GetPinnedSubscriptionGroupsForUser([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string? cultureName);

    [Get("/api/subscription/subscriptiongroups/{subscriptionGroupId}/filters")]
    Task<IApiResponse<ExtendedFilterDto>> GetSubscriptionGroupFilters([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId, string? cultureName);

    /// <summary>
    /// Owner and user lookups use POST with a [Body] request even though they only read data, so
    /// their criteria travel in the request body instead of the query string.
    /// </summary>
    [Post("/api/subscription/subscriptiongroups/{subscriptionGroupId}/owners")]
    Task<IApiResponse<ValueCollection<UserDto>>> GetSubscriptionGroupOwners([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId, [Body] GetSubscriptionGroupUsersRequest request);

    /// <summary>
    /// Listing groups is a POST to the literal query route with the criteria in the body, and the
    /// results arrive in a ValueCollection.
    /// </summary>
    [Post("/api/subscription/subscriptiongroups/query")]
    Task<IApiResponse<ValueCollection<SubscriptionGroupDto>>> GetSubscriptionGroups([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, [Body] GetSubscriptionGroupsRequest.GetSubscriptionGroupsDto request);

    /// <summary>
    /// elementId fills the route while cultureName becomes a query parameter; Refit matches them by
    /// name, not by order.
    /// </summary>
    [Get("/api/subscription/subscriptions/{elementId}")]
    Task<IApiResponse<SubscriptionWithSubscriptionGroupDto>> GetSubscriptionGroupsForElementId([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string? cultureName, string elementId);

    [Post("/api/subscription/subscriptiongroups/{subscriptionGroupId}/users")]
    Task<IApiResponse<ValueCollection<UserDto>>> GetSubscriptionGroupUsers([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId, [Body] GetSubscriptionGroupUsersRequest request);

    /// <summary>
    /// The response is a FacetedValueCollection over UserDto and SubscriptionDto, not a plain list.
    /// </summary>
    [Post("/api/subscription/subscriptiongroups/{subscriptionGroupId}/subscriptions")]
    Task<IApiResponse<FacetedValueCollection<UserDto, SubscriptionDto>>> GetSubscriptions([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId, [Body] GetSubscriptionsRequest.GetSubscriptionsDto request);

    /// <summary>
    /// Pin and unpin use the same route and differ only in PUT versus DELETE; the route names no
    /// user id.
    /// </summary>
    [Put("/api/subscription/users/pinnedsubscriptiongroups/{subscriptionGroupId}")]
    Task<IApiResponse<bool>> PinSubscriptionGroupForUser([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId);

    [Delete("/api/subscription/users/pinnedsubscriptiongroups/{subscriptionGroupId}")]
    Task<IApiResponse<bool>> UnpinSubscriptionGroupForUser([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId);

    /// <summary>
    /// PATCH sends the partial-update DTO and reads the group back as a SubscriptionGroupDto.
    /// </summary>
    [Patch("/api/subscription/subscriptiongroups/{subscriptionGroupId}")]
    Task<IApiResponse<SubscriptionGroupDto>> UpdateSubscriptionGroup([Header("company-id")] string? companyId, [Header("tenant-id")] string? tenantId, string subscriptionGroupId, UpdateSubscriptionGroupRequest.PatchSubscriptionGroupDto request);
}
