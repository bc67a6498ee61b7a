/*
 * Immutable record that holds a container id and a version id and exposes one effective element
 * id.
 */
namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

using System;

public record IdentifiableElement :
    IIsIdentifiable
{
    public Guid ContainerId { get; init; }

    public Guid VersionId { get; init; }

    /// <summary>
    /// Falls back to ContainerId while VersionId is unset, so a record with an empty VersionId and
    /// ContainerId X yields X.
    /// </summary>
    public Guid ElementId => VersionId == Guid.Empty
        ? ContainerId
        : VersionId;
}
