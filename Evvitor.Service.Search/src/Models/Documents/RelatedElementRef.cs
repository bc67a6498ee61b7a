/*
 * Adds Relation, RelationName and IsAggregated to TypedElementRef and extends each record member
 * to cover them. Every member first runs the TypedElementRef version, then handles the three new
 * fields. The constructor and Deconstruct put Relation and RelationName between
 * ConsolidatedTypeName and Stereotype. Printing, hashing, equality and copying handle all three
 * after every inherited field.
 */
using Evvitor.Abstractions;
using System.Text.Json.Serialization;

namespace Evvitor.Service.Search.Models.Documents;

/// <summary>
/// Record whose hand-written members mirror those a compiler generates, so value
/// equality, printing, copying and deconstruction cover the three relation fields on top of the
/// typed-reference ones.
/// </summary>
public record RelatedElementRef : TypedElementRef, IEquatable<RelatedElementRef>
{
    #region Constructor
    /// <summary>
    /// Forwards the nine inherited values to TypedElementRef and stores Relation, RelationName and
    /// IsAggregated itself; no value is checked, so nulls are kept as given.
    /// </summary>
    public RelatedElementRef(string ContainerId, string VersionId, string Name, ConsolidatedType ConsolidatedType, string ConsolidatedTypeName, string Relation, string RelationName, string Stereotype, string StereotypeName, string Type, string TypeName, bool IsAggregated) : base(ContainerId, VersionId, Name, ConsolidatedType, ConsolidatedTypeName, Stereotype, StereotypeName, Type, TypeName)
    {
        this.Relation = Relation;
        this.RelationName = RelationName;
        this.IsAggregated = IsAggregated;
    }

    #endregion
    #region Public Properties

    public string Relation { get; init; }
    public string RelationName { get; init; }
    public bool IsAggregated { get; init; }

    #endregion
    #region ToString

    /// <summary>
    /// Example: with Relation "owns", RelationName "Owns" and IsAggregated true, the text ends
    /// "Relation = owns, RelationName = Owns, IsAggregated = True }", after every TypedElementRef
    /// member.
    /// </summary>
    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("RelatedElementRef");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// TypedElementRef.PrintMembers always returns true, so a comma always separates the inherited
    /// members from Relation; this method also always returns true, which makes ToString add the
    /// space before the closing brace.
    /// </summary>
    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");
        builder.Append("Relation = ");
        builder.Append(this.Relation);
        builder.Append(", RelationName = ");
        builder.Append(this.RelationName);
        builder.Append(", IsAggregated = ");
        builder.Append(this.IsAggregated.ToString());
        return true;
    }
    #endregion
    #region Equals

    // https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/keywords/record#built-in-equality

    protected override Type EqualityContract => typeof(RelatedElementRef);

    /// <summary>
    /// Extends the TypedElementRef hash with Relation, RelationName and IsAggregated using the same
    /// multiply-and-add step, so equal instances hash alike; the default comparer gives 0 for a
    /// null string.
    /// </summary>
    public override int GetHashCode() => ((base.GetHashCode() * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Relation)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.RelationName)) * - 1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsAggregated);

    /// <summary>
    /// The same instance short-circuits to true; otherwise the typed-reference comparison runs
    /// first and the relation strings are compared ordinally and case-sensitively, so refs that
    /// differ only in IsAggregated are unequal.
    /// </summary>
    public virtual bool Equals(RelatedElementRef other) =>
        (object)this == other || (base.Equals((TypedElementRef)other) && EqualityComparer<string>.Default.Equals(this.Relation, other.Relation) && EqualityComparer<string>.Default.Equals(this.RelationName, other.RelationName) && EqualityComparer<bool>.Default.Equals(this.IsAggregated, other.IsAggregated));

    /// <summary>
    /// Runs when a with expression copies this record: TypedElementRef's copy constructor fills the
    /// inherited fields before the three relation fields are copied here.
    /// </summary>
    protected RelatedElementRef(RelatedElementRef original) : base(original)
    {
        this.Relation = original.Relation;
        this.RelationName = original.RelationName;
        this.IsAggregated = original.IsAggregated;
    }

    #endregion
    #region Deconstructors

    /// <summary>
    /// Parameter order matches the constructor, so a twelve-slot positional pattern lines up with
    /// it; Relation and RelationName fill slots six and seven, not the last ones.
    /// </summary>
    public void Deconstruct(out string ContainerId, out string VersionId, out string Name, out ConsolidatedType ConsolidatedType, out string ConsolidatedTypeName, out string Relation, out string RelationName, out string Stereotype, out string StereotypeName, out string Type, out string TypeName, out bool IsAggregated)
    {
        ContainerId = this.ContainerId;
        VersionId = this.VersionId;
        Name = this.Name;
        ConsolidatedType = this.ConsolidatedType;
        ConsolidatedTypeName = this.ConsolidatedTypeName;
        Relation = this.Relation;
        RelationName = this.RelationName;
        Stereotype = this.Stereotype;
        StereotypeName = this.StereotypeName;
        Type = this.Type;
        TypeName = this.TypeName;
        IsAggregated = this.IsAggregated;
    }

    #endregion
}
