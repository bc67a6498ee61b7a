using Newtonsoft.Json;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

/// <summary>
/// Represents the parent element for a process journey.
/// </summary>
public record ProcessJourneyParentElement
{
    /// <summary>
    /// Gets or sets the author of the process journey.
    /// </summary>
    public User Author { get; init; } = new();

    /// <summary>
    /// Gets or sets a value indicating whether the compressed editor SVG exists.
    /// </summary>
    /// <value>
    /// <c>true</c> if the compressed editor SVG exists; otherwise, <c>false</c>.
    /// </value>
    public bool CompressedEditorSvgExists { get; init; }

    /// <summary>
    /// Gets or sets compressed information about the stored models.
    /// </summary>
    /// <value>
    /// The compressed layouts information.
    /// </value>
    public CompressedLayoutsInfo CompressedLayoutsInfo { get; init; }

    /// <summary>
    /// Gets or sets the consolidated type name of the process journey element.
    /// </summary>
    public string ConsolidatedTypeName { get; init; }

    /// <summary>
    /// Gets or sets the container identifier of the process journey.
    /// </summary>
    public Guid ContainerId { get; init; }

    /// <summary>
    /// Gets or sets the collection of links associated with the process journey.
    /// </summary>
    public IEnumerable<Link> Links { get; init; } = Enumerable.Empty<Link>();

    /// <summary>
    /// Gets a collection of manuals that are related to this element.
    /// </summary>
    public IEnumerable<Link> Manuals => Links.Where(x => x.Property == "manuals").OrderBy(x => x.Title);

    /// <summary>
    /// Gets or sets the name of the container.
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// Gets or sets the person responsible for process journey.
    /// </summary>
    public User Responsible { get; init; } = new();

    /// <summary>
    /// Gets or sets the root path elements of the process.
    /// </summary>
    public IEnumerable<RootPathElement> RootPath { get; init; } = Enumerable.Empty<RootPathElement>();

    /// <summary>
    /// Gets the type information of the process journey.
    /// </summary>
    public string Type { get; init; }

    /// <summary>
    /// Gets or sets the name of the type structure for this container.
    /// </summary>
    public string TypeName { get; init; }

    /// <summary>
    /// Gets or sets the URL associated with the process journey.
    /// </summary>
    [JsonProperty("Permalink")]
    public string Url { get; init; }

    /// <summary>
    /// Gets or sets the version identifier of this container.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Guid VersionId { get; init; }
}
