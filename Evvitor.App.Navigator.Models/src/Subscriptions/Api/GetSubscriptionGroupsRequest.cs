/*
 * Request records for listing subscription groups: the company and tenant are mandatory, and the
 * nested record carries optional culture, paging, filter and sort settings. Any setting left out
 * of the JSON keeps its initializer.
 */
using Newtonsoft.Json;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

namespace Evvitor.App.Navigator.Models.Subscriptions.Api;

public record GetSubscriptionGroupsRequest
{
    [JsonProperty(Required = Required.Always)]
    public required string CompanyId { get; init; }

    [JsonProperty(Required = Required.Always)]
    public required GetSubscriptionGroupsDto GetSubscriptionGroupsRequestDto { get; init; }

    [JsonProperty(Required = Required.Always)]
    public required string TenantId { get; init; }
    public record GetSubscriptionGroupsDto
    {
        /// <summary>
        /// Defaults to an empty string rather than null when omitted.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public string CultureName { get; init; } = string.Empty;

        [JsonProperty(Required = Required.Default)]
        public Paging Paging { get; init; } = new();

        [JsonProperty(Required = Required.Default)]
        public SubscriptionGroupFilter SubscriptionGroupFilter { get; init; } = new();

        /// <summary>
        /// Has no initializer, so an omitted value leaves the default of SortOrder.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public SortOrder SubscriptionGroupsSortOrder { get; init; }
    }
}
