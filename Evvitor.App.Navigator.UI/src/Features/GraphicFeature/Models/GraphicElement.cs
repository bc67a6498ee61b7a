using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

/// <summary>
/// This items represents the superset of a <see cref="GraphicElement"/> item.
/// </summary>
public record GraphicElement : INavigationElement, IIsIdentifiable
{
    /// <inheritdoc />
    public IEnumerable<AggregatedRelation> AggregatedRelations { get; init; } = Enumerable.Empty<AggregatedRelation>();

    /// <inheritdoc />
    public UserRef Author { get; init; } = new ();
    /// <inheritdoc />
    public string BpmnType { get; init; }

    /// <inheritdoc />
    public bool CompressedEditorSvgExists { get; init; }

    /// <inheritdoc />
    public string CompressedLayouts { get; init; } = string.Empty;

    /// <summary>
    /// This property holds all grouped svg layouts for the corresponding desired functional areas.
    /// </summary>
    public CompressedLayoutsInfo CompressedLayoutsInfo { get; init; }

    /// <inheritdoc />
    public string ConsolidatedTypeName { get; init; } = string.Empty;

    /// <inheritdoc />
    public Guid ContainerId { get; init; }

    /// <inheritdoc />
    public Guid ElementId => this.GetElementId();

    /// <summary>
    /// This elements contains the search document key
    /// </summary>
    [JsonProperty("SurrogateKey")]
    public string SearchDocumentKey { get; init; }

    /// <inheritdoc />
    public string GraphicJson { get; init; }= string.Empty;

    /// <inheritdoc />
    public string ImageUrl { get; init; }

    /// <inheritdoc />
    public IEnumerable<Link> Links { get; init; } = Enumerable.Empty<Link>();

    /// <inheritdoc />
    public string LiveDataProviderInfos { get; init; } = string.Empty;

    /// <inheritdoc />
    public IEnumerable<Link> Manuals =>
        Links
            .Where(x => x.Property == "manuals")
            .OrderBy(x => x.Title);

    /// <inheritdoc />
    public string Name { get; init; }

    /// <inheritdoc />
    public GraphicElementReference ParentElement { get; init; } = new ();

    /// <inheritdoc />
    [JsonProperty("ContainingElements")]
    public IEnumerable<GraphicElementReference> ParentElements { get; init; } =
        Enumerable.Empty<GraphicElementReference>();

    /// <inheritdoc />
    public IEnumerable<RootPathElement> RootPath { get; init; } = Enumerable.Empty<RootPathElement>();

    /// <inheritdoc />
    public string Type { get; init; }

    /// <inheritdoc />
    public string TypeName { get; init; }

    /// <inheritdoc />
    public string Url { get; init; }

    /// <inheritdoc />
    public Guid VersionId { get; init; }
}
