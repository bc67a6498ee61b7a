/*
 * Carries one element shown in the evaluation widget: its ids, names, type and state, author and
 * responsible user, release date, links, root path, change types and version history.
 */
using Newtonsoft.Json;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

public class EvaluationWidgetElementDto
{
    public UserRef? Author { get; init; }
    public string? BpmnType { get; set; }
    public string ConsolidatedTypeName { get; init; } = null!;
    public Guid ContainerId { get; init; }
    public string Id { get; init; } = null!;
    public string? ImageUrl { get; init; }
    public string Name { get; init; } = null!;
    public string? Permalink { get; init; }
    public DateTime? ReleasedOn { get; init; }
    public UserRef? Responsible { get; init; }
    public string StateName { get; init; } = null!;
    public string? Type { get; init; }
    public string TypeName { get; init; } = null!;
    public string? UniqueId { get; init; }

    /// <summary>
    /// Guid is a value type, so this attribute never omits it; an unset id is written as the empty
    /// Guid.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Guid VersionId { get; init; }

    /// <summary>
    /// The arrays default to empty, so callers can enumerate them without null checks unless null
    /// is assigned.
    /// </summary>
    public Attachment[] AggregatedLinks { get; init; } = [];
    public RootPathElement[] RootPath { get; init; } = [];
    public string[] TypeOfChange { get; init; } = [];
    public EvvitorVersion[] VersionHistory { get; init; } = [];
}
