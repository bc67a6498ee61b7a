/*
 * Defines the subscription operations that UI code calls, returning UI models such as
 * SubscriptionGroup, User and UiElement in place of the wire DTOs from ISubscriptionApi. Most
 * members mirror one ISubscriptionApi endpoint. Some take a whole request object instead of
 * separate header and route arguments.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.Request;
using Evvitor.App.Navigator.Models.Subscriptions.Api;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Services;

public interface ISubscriptionService
{
    Task<bool> AddSubscription(AddSubscriptionsRequest request);

    /// <summary>
    /// The API call gives no typed body, but this method yields a nullable string.
    /// </summary>
    Task<string?> CreateSubscriptionGroup(CreateSubscriptionGroupRequest request);

    Task<bool> DeleteSubscription(string? companyId, string? tenantId, string subscriptionGroupId, string subscriptionId);

    Task<bool> DeleteSubscriptionGroup(string? companyId, string? tenantId, string subscriptionGroupId);

    /// <summary>
    /// Synchronous, and takes a Guid, while the other methods take element ids as strings.
    /// </summary>
    string GetAddElementUrl(Guid elementId);

    Task<ImmutableList<SubscriptionGroup>> GetPinnedSubscriptionGroupsForUser(string? companyId, string? tenantId, string? cultureName);

    /// <summary>
    /// Filters come back as a nested list of UI elements, and the outer result may be null.
    /// </summary>
    Task<ImmutableList<ImmutableList<UiElement>>?> GetSubscriptionGroupFilters(string? companyId, string? tenantId, string subscriptionGroupId, string? cultureName);

    /// <summary>
    /// Search and paging are plain parameters here, defaulting to no search text, pageSize 0 and
    /// page 1, so callers can leave them out.
    /// </summary>
    Task<ValueCollection<User>?> GetSubscriptionGroupOwners(string? companyId, string? tenantId, string subscriptionGroupId, string? searchText = null, int pageSize = 0, int page = 1);

    Task<ValueCollection<SubscriptionGroup>?> GetSubscriptionGroups(GetSubscriptionGroupsRequest request);

    /// <summary>
    /// Returns a nullable list of strings instead of the full subscription-with-groups DTO.
    /// </summary>
    Task<ImmutableList<string>?> GetSubscriptionGroupsForSubscription(string? companyId,string? tenantId, string? cultureName, string? elementId);

    Task<ValueCollection<User>?> GetSubscriptionGroupUsers(string? companyId, string? tenantId, string subscriptionGroupId, string? searchText = null, int pageSize = 0, int page = 1);

    /// <summary>
    /// Faceted by the UserRef type from the models namespace, which is written out in full here.
    /// </summary>
    Task<FacetedValueCollection<Evvitor.App.Navigator.Models.UserRef, SubscriptionElement>?> GetSubscriptions(GetSubscriptionsRequest request);

    /// <summary>
    /// Synchronous, and takes no company or tenant scope.
    /// </summary>
    bool IsEnabled();

    Task<bool> PinSubscriptionGroupForUser(string? companyId, string? tenantId, string subscriptionGroupId);

    Task<bool> UnpinSubscriptionGroupForUser(string? companyId, string? tenantId, string subscriptionGroupId);

    /// <summary>
    /// Returns the wire DTO rather than a UI model.
    /// </summary>
    Task<SubscriptionGroupDto?> UpdateSubscriptionGroup(UpdateSubscriptionGroupRequest request);
}
