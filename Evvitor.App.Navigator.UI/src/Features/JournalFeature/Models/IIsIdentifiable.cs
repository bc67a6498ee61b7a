namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// Elements are identified by a container together with one version inside it.
/// </summary>
public interface IIsIdentifiable
{
    /// <summary>
    ///     the container id
    /// </summary>
    public Guid ContainerId { get; init; }

    /// <summary>
    ///     the version id
    /// </summary>
    public Guid VersionId { get; init; }
}
