/*
 * Reference to a related element that carries its container and version IDs, relation and
 * stereotype codes with their display names, type and aggregation flag; ToString prints the
 * record's members.
 */
using System.Text;

namespace Evvitor.App.Navigator.Models;

public record RelatedElementRef
{
	public bool IsAggregated { get; init; }
	public ConsolidatedType ConsolidatedType { get; init; }
	public string? ConsolidatedTypeName { get; init; }
	public Guid ContainerId { get; init; }
	public string Name { get; init; }
	/// <summary>
	/// PassiveName is not stored separately; it always returns RelationName.
	/// </summary>
	public string? PassiveName => this.RelationName;

	public string? Relation { get; init; }

	public string? RelationName { get; init; }
	public string? Stereotype { get; init; }
	public string? StereotypeName { get; init; }
	public string Type { get; init; }
	public string? TypeName { get; init; }
	public Guid VersionId { get; init; }

	public override string ToString()
	{
		var builder = new StringBuilder();
		builder.Append("RelatedElementRef");
		builder.Append(" { ");
		// A space is added before the brace only when members were printed.
		if (this.PrintMembers(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}
}
