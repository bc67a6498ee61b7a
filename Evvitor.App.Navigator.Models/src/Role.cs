/*
 * Role that serves as both a navigation element and a filterable item, with RoleId as its
 * identity.
 */
using System.Text;

namespace Evvitor.App.Navigator.Models;

public record Role : INavigationElement, IFilterable
{
    /// <summary>
    /// Id and ElementId both derive from RoleId, so they cannot drift apart.
    /// </summary>
    public string Id => this.RoleId.ToString();

	public string Name { get; set; }
	public Guid RoleId { get; set; }
	public Guid ElementId => this.RoleId;
	public string Url { get; set; }
	
	/// <summary>
	/// Only Id is compared; a null other gives false.
	/// </summary>
	public bool Equals(IFilterable? other)
		=> this.Id.Equals(other?.Id);

	public override string ToString()
	{
		var builder = new StringBuilder();
		builder.Append("Role");
		builder.Append(" { ");
		if (this.PrintMembers(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}
}
