/*
 * Pairs an optional integer culture with a string value; either may be absent from the JSON, but
 * an explicit null fails deserialization.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

public record AttributeDto
{
    [JsonProperty("culture", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public int? Culture { get; init; }

    [JsonProperty("value", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Value { get; init; }
}
