/*
 * Request records for creating a subscription group, serialized with Newtonsoft.Json: the outer
 * record names the company and tenant and wraps the group's details in a nested record.
 * Required.Always makes deserialization fail when a property is absent or null, while
 * Required.Default properties may be left out and then keep their initializers.
 */
using System.Collections.Immutable;
using Newtonsoft.Json;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

namespace Evvitor.App.Navigator.Models.Subscriptions.Api;

public record CreateSubscriptionGroupRequest
{
    [JsonProperty(Required = Required.Always)]
    public required string CompanyId { get; init; }
    
    [JsonProperty(Required = Required.Always)]
    public required CreateSubscriptionGroupDto CreateSubscriptionGroupRequestDto { get; init; }
    
    [JsonProperty(Required = Required.Always)]
    public required string TenantId { get; init; }
    /// <summary>
    /// The group payload; its list and dictionary properties start empty, so a record built in code
    /// without them holds no null collections.
    /// </summary>
    public record CreateSubscriptionGroupDto
    {
        /// <summary>
        /// This is the only optional property in the payload; when it is omitted from the JSON, it
        /// stays an empty list.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public ImmutableList<ImmutableList<Guid>> FilterClauses { get; init; } = ImmutableList<ImmutableList<Guid>>.Empty;
        
        /// <summary>
        /// Because the property is Always, the empty-list initializer only applies when the record
        /// is built in code, since the JSON must still supply a value.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public ImmutableList<Guid> OwnerIds { get; init; } = ImmutableList<Guid>.Empty;
        
        [JsonProperty(Required = Required.Always)]
        public ImmutableList<SubscriptionDto> Subscriptions { get; init; } = ImmutableList<SubscriptionDto>.Empty;
        
        [JsonProperty(Required = Required.Always)]
        public ImmutableDictionary<string, string> Titles { get; init; } = ImmutableDictionary<string, string>.Empty;
        
        /// <summary>
        /// This uses set rather than init, so Type can still be changed after construction; it
        /// defaults to Title.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SubscriptionGroupType Type { get; set; } = SubscriptionGroupType.Title;
        
        [JsonProperty(Required = Required.Always)]
        public ImmutableList<Guid> UserIds { get; init; } = ImmutableList<Guid>.Empty;
    }
}
