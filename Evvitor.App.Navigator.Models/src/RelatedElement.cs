/*
 * Related element that can be both navigated and filtered; its ElementType is read from the JSON
 * field Type, and its filter identity is ElementId as a string.
 */
using System.Text;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models;

public record RelatedElement : INavigationElement, IFilterable
{
    public string? Description { get; set; }

    public Guid ElementId { get; set; }

    [JsonProperty(PropertyName = "Type")]
    public ElementType ElementType { get; set; }

	public string Id => this.ElementId.ToString();

	public string Name { get; set; }

    public StereotypeBase? Stereotype { get; set; }

	public string Url { get; set; }

	/// <summary>
	/// Only Id is compared, so two elements with the same ElementId match even if other fields
	/// differ; a null other gives false.
	/// </summary>
	public bool Equals(IFilterable? other)
		=> this.Id.Equals(other?.Id);

	public override string ToString()
	{
		var builder = new StringBuilder();
		builder.Append("RelatedElement");
		builder.Append(" { ");
		if (this.PrintMembers(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}
}
