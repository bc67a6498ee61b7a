namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

/// <summary>
/// Represents a minimal process journey relation. This is the data found within the process models.
/// </summary>
public record ProcessJourneyMinimalRelation
{
    /// <summary>
    /// Gets or sets the container identifier of the relation.
    /// </summary>
    /// <value>
    /// The container identifier.
    /// </value>
    public Guid ContainerId { get; init; }

    /// <summary>
    /// Gets or sets the version identifier of the relation.
    /// </summary>
    /// <value>
    /// The version identifier.
    /// </value>
    public Guid VersionId { get; init; }

    /// <summary>
    /// Gets the element identifier.
    ///  If <see cref="VersionId"/> is not equal to <see cref="Guid.Empty"/>, returns <see cref="VersionId"/>.
    /// Otherwise, returns <see cref="ContainerId"/>.
    /// </summary>
    /// <value>
    /// The element identifier.
    /// </value>
    public Guid ElementId => VersionId != Guid.Empty ? VersionId : ContainerId;

    /// <summary>
    /// Gets or sets a value indicating whether the relation exists within an aggregated process.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is aggregated; otherwise, <c>false</c>.
    /// </value>
    public bool IsAggregated { get; init; }

    /// <summary>
    /// Gets or sets the type of <see cref="ProcessJourneyRelation"/>.
    /// </summary>
    /// <value>
    /// The relation.
    /// </value>
    public string Relation { get; init; }
}
