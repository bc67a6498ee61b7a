/*
 * Holds the data of one element shown in an overview widget as a flat set of properties with no
 * logic of its own. All properties except BpmnType are init-only, so their values are fixed once
 * the object is built, and serialization uses Newtonsoft.Json attributes.
 */
using System;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

public class OverviewWidgetElementDto
{
  public UserRef Author { get; init; }
  /// <summary>
  /// Array members start empty rather than null, so callers can enumerate them unless an object
  /// initializer assigns null.
  /// </summary>
  public Attachment[] AggregatedLinks { get; init; } = [];
  public string BpmnType { get; set; }
  public DateTime ChangedOn { get; init; }
  public string ConsolidatedTypeName { get; init; }
  public Guid ContainerId { get; init; }
  public DateTime CreatedOn { get; init; }
  public string Id { get; init; }
  public string ImageUrl { get; init; }
  public string Name { get; init; }
  public string Permalink { get; init; }
  public DateTime? ReleasedOn { get; init; }
  public UserRef Responsible { get; init; }
  public RootPathElement[] RootPath { get; init; } = [];
  public string StateName { get; init; }
  public string Type { get; init; }
  public string TypeName { get; init; }
  public string UniqueId { get; init; }
  [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
  public Guid VersionId { get; init; }
  public string[] TypeOfChange { get; init; } = [];
  public EvvitorVersion[] VersionHistory { get; init; } = [];
}
