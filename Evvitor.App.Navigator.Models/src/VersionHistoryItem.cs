/*
 * Version history entry used as a navigation element. Its ElementId is the VersionId, and
 * System.Text.Json leaves ElementId out when serializing.
 */
using System;
using System.Text.Json.Serialization;

namespace Evvitor.App.Navigator.Models;

public record VersionHistoryItem : INavigationElement
{
    public string? Version { get; set; }

    public DateTime? ReleasedOn { get;  set;}

    public DateTime? ValidFrom { get;  set;}
    public Guid VersionId { get;  set;}
    public Guid ContainerId { get; set; }
    
    [JsonIgnore]
    public Guid ElementId => VersionId;
    public string? Url { get; set;}

}
