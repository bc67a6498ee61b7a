/*
 * Detail element for graphics that adds container and version ids and derives ElementId from them,
 * preferring a non-empty VersionId.
 */
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public record GraphicsDetailElement: MinimalDetailElement, IIsIdentifiable
{
    public Guid ContainerId { get; init; }
    public Guid VersionId { get; init; }
    public bool CompressedEditorSvgExists { get; init; }
    /// <summary>
    /// The new modifier hides the base ElementId, so reads through MinimalDetailElement see the
    /// base init value instead.
    /// </summary>
    public new Guid ElementId => VersionId != Guid.Empty ? VersionId : ContainerId;
}
