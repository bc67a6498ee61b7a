/*
 * Paging and search input for listing a group's users; both properties may be omitted from the
 * JSON.
 */
using Newtonsoft.Json;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

namespace Evvitor.App.Navigator.Models.Subscriptions.Api;

public record GetSubscriptionGroupUsersRequest
{
    [JsonProperty(Required = Required.Default)]
    public Paging Paging { get; init; } = new();
    
    /// <summary>
    /// Has no initializer, so it is null when omitted.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string SearchText { get; init; }
}
