/*
 * Root path entry as a navigation element; with Newtonsoft.Json, the JSON "id" fills ContainerId
 * and "permalink" fills Url.
 */
#nullable enable
using System;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models;

public record RootPathElement : INavigationElement
{
    [JsonProperty("id")]
    public Guid ContainerId { get; init; }
    /// <summary>
    /// The element id is the container id, so both always hold the same value.
    /// </summary>
    public Guid ElementId => ContainerId;
    public string? Name { get; init; }
    public string? Stereotype { get; init; }
    public string? StereotypeName { get; init; }
    public string? Type { get; init; }
    public string? TypeName { get; init; }
    [JsonProperty("permalink")]
    public string? Url { get; init; }
    public Guid VersionId { get; init; }
}
