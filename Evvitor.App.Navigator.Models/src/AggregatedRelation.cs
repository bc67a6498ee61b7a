/*
 * Immutable description of one relation to an element, set only at creation; as a record, two
 * instances are equal only when every property matches, including ContainerId and VersionId.
 */
namespace Evvitor.App.Navigator.Models;

public record AggregatedRelation
{
    public ConsolidatedType ConsolidatedType { get; init; }
    public string ConsolidatedTypeName { get; init; }
    public Guid ContainerId { get; init; }
    public bool IsAggregated { get; init; }
    public string Name { get; init; }
    public string Relation { get; init; }
    public string RelationName { get; init; }
    public string Stereotype { get; init; }
    public string StereotypeName { get; init; }
    public string Type { get; init; }
    public string TypeName { get; init; }
    public Guid VersionId { get; init; }
}
