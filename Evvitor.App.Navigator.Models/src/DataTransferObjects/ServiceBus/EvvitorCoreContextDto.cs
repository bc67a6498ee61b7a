/*
 * Identifies the product, environment and instance for a Service Bus message. Newtonsoft.Json
 * deserialization fails if any of the three values is missing or null.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

public record EvvitorCoreContextDto
{
    [JsonProperty("productEnvironmentId", Required = Required.Always)]
    public string? ProductEnvironmentId { get; init; }

    [JsonProperty("productId", Required = Required.Always)]
    public string? ProductId { get; init; }

    [JsonProperty("productInstanceId", Required = Required.Always)]
    public string? ProductInstanceId { get; init; }
}
