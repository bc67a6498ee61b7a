/*
 * Record for a user found by search. The Newtonsoft JsonProperty names are taken from
 * ElementResult properties through nameof, so the JSON keys follow those names while the C# names
 * differ; for example, the ContainerId key fills Id. Name and AggregatedRelations have no
 * attribute and bind by their own names.
 */
using System;
using System.Text.Json.Serialization;
// The search result fields that UserElement reads by name.
using UserElementDto = Evvitor.App.Navigator.Models.Search.ElementResult;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.UI.Models;

public record UserElement
{
    [JsonProperty(nameof(UserElementDto.UserEmail))]
    public string? Email { get; init; }

    [JsonProperty(nameof(UserElementDto.UserFirstName))]
    public string? FirstName { get; init; }

    public string? Name { get; init; }

    [JsonProperty(nameof(UserElementDto.ContainerId))]
    public Guid Id { get; init; }

    [JsonProperty(nameof(UserElementDto.UserLastName))]
    public string? LastName { get; init; }

    /// <summary>
    /// Starts as an empty array, so an instance created without relations holds none instead of
    /// null.
    /// </summary>
    public RelationBase[] AggregatedRelations { get; init; } = Array.Empty<RelationBase>();
}
