/*
 * Mutable record that describes a related element for navigation, carrying its type, stereotype
 * and relation names plus its container and version ids.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Models;

public record RelationBase : INavigationElement
{
    public ConsolidatedType ConsolidatedType { get; set; }
    public string? ConsolidatedTypeName { get; set; }
    public Guid ContainerId { get; set; }

    /// <summary>
    /// Uses the version id when one is set and falls back to the container id when it is
    /// Guid.Empty.
    /// </summary>
    public Guid ElementId => VersionId != Guid.Empty ? VersionId : ContainerId;

    public bool IsAggregated { get; set; }

    public string? Name { get; set; }
    /// <summary>
    /// Has no storage of its own and reads RelationName on every access.
    /// </summary>
    public string? PassiveName => RelationName;
    public string? Relation { get; set; }
    public string? RelationName { get; set; }
    public string? Stereotype { get; set; }
    public string? StereotypeName { get; set; }

    public string? Type { get; set; }
    public string? TypeName { get; set; }
    public string? Url { get; set; }

    public Guid VersionId { get; set; }
}
