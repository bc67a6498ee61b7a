/*
 * Carries an element's id, permalink, version id and list of title attributes as JSON fields, each
 * of which must be non-null only when present.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

public record ElementDto
{
    /// <summary>
    /// The null! initializers only silence nullable warnings; a payload that omits a field still
    /// leaves it null after deserialization.
    /// </summary>
    [JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; init; } = null!;

    [JsonProperty("permaLink", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string PermaLink { get; init; } = null!;

    /// <summary>
    /// One AttributeDto per title entry; the list itself must not be JSON null.
    /// </summary>
    [JsonProperty("title", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public List<AttributeDto> Title { get; init; } = null!;

    /// <summary>
    /// txn attribute
    /// </summary>
    [JsonProperty("versionId", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string VersionId { get; init; } = null!;
}
