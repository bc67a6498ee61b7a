using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

/// <summary>
/// Represents a direct mailing dto that can be handled by the factories of the Diffusion platform
/// </summary>
public record DirectMailDto
{
	/// <summary>
	/// Unset credentials are left out of the payload rather than written as null.
	/// </summary>
	[JsonProperty("clientId", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
	public string? ClientId { get; set; }

	[JsonProperty("clientSecret", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
	public string? ClientSecret { get; set; }

    /// <summary>
    /// A missing data array leaves Data null rather than empty, while an explicit null throws on
    /// read.
    /// </summary>
    [JsonProperty("data", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public List<DirectMailItemDto>? Data { get; set; }
}
