/*
 * Navigable element whose Url is read from the PermaLink JSON field.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models;

public class NavigationElement : INavigationElement {
	public Guid ContainerId { get; init; }

	/// <summary>
	/// An empty VersionId falls back to ContainerId.
	/// </summary>
	public Guid ElementId
		=> this.VersionId == Guid.Empty ? this.ContainerId : this.VersionId;

	[JsonProperty("PermaLink")] public string? Url { get; init; }
	public Guid VersionId { get; init; }
}
