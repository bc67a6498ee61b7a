/*
 * Extends ElementRef with type and stereotype fields and writes out each record member for them:
 * construction, printing, value equality, hashing, copying and deconstruction. Each member first
 * calls the ElementRef level, then handles the six fields declared here. A field added here must
 * go into every one of these members, or copies, equality, hashes and printed text will ignore it.
 * RelatedElementRef derives from this record and builds on these members the same way.
 */
using Evvitor.Abstractions;
using System.Text.Json.Serialization;

namespace Evvitor.Service.Search.Models.Documents;

public record TypedElementRef
        : ElementRef, IEquatable<TypedElementRef>
{
    #region Constructor
    /// <summary>
    /// Passes the first three values to ElementRef and stores the other six; nothing is validated,
    /// so nulls are kept as given.
    /// </summary>
    public TypedElementRef(string ContainerId, string VersionId, string Name, ConsolidatedType ConsolidatedType, string ConsolidatedTypeName, string Stereotype, string StereotypeName, string Type, string TypeName) : base(ContainerId, VersionId, Name)
    {
        this.ConsolidatedType = ConsolidatedType;
        this.ConsolidatedTypeName = ConsolidatedTypeName;
        this.Stereotype = Stereotype;
        this.StereotypeName = StereotypeName;
        this.Type = Type;
        this.TypeName = TypeName;
    }

    #endregion
    #region Public Properties

    public ConsolidatedType ConsolidatedType { get; init; }
    public string ConsolidatedTypeName { get; init; }
    public string Stereotype { get; init; }
    public string StereotypeName { get; init; }
    public string Type { get; init; }
    public string TypeName { get; init; }

    #endregion
    #region ToString

    /// <summary>
    /// Produces text like "TypedElementRef { &lt;ElementRef members&gt;, ConsolidatedType = X, ...,
    /// TypeName = Y }"; the space before the closing brace is added only when PrintMembers reports
    /// output, which here is always.
    /// </summary>
    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("TypedElementRef");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Lets ElementRef print first and adds a comma only if it reported writing something; a null
    /// string appends nothing, giving e.g. "Stereotype = , StereotypeName = ...". It always returns
    /// true.
    /// </summary>
    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");
        builder.Append("ConsolidatedType = ");
        builder.Append(this.ConsolidatedType);
        builder.Append(", ConsolidatedTypeName = ");
        builder.Append(this.ConsolidatedTypeName);
        builder.Append(", Stereotype = ");
        builder.Append(this.Stereotype);
        builder.Append(", StereotypeName = ");
        builder.Append(this.StereotypeName);
        builder.Append(", Type = ");
        builder.Append(this.Type);
        builder.Append(", TypeName = ");
        builder.Append(this.TypeName);
        return true;
    }
    #endregion
    #region Equals

    // https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/keywords/record#built-in-equality

    protected override Type EqualityContract => typeof(TypedElementRef);

    /// <summary>
    /// Starts from the base hash, then takes the six fields in declaration order: each step
    /// multiplies the running value by the same constant and adds the next field's hash. Null
    /// strings contribute 0 instead of throwing. Keep the field list and order in step with Equals.
    /// </summary>
    public override int GetHashCode() => (((((base.GetHashCode() * -1521134295 + EqualityComparer<ConsolidatedType>.Default.GetHashCode(this.ConsolidatedType)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.ConsolidatedTypeName)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Stereotype)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.StereotypeName)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Type)) * - 1521134295 + EqualityComparer<string>.Default.GetHashCode(this.TypeName);

    /// <summary>
    /// The same instance short-circuits to true; otherwise ElementRef's equality decides the shared
    /// fields, then each field here is compared with its default comparer, where two nulls are
    /// equal and strings match ordinally and case-sensitively.
    /// </summary>
    public virtual bool Equals(TypedElementRef other) =>
        (object)this == other || (base.Equals((ElementRef)other) && EqualityComparer<ConsolidatedType>.Default.Equals(this.ConsolidatedType, other.ConsolidatedType) && EqualityComparer<string>.Default.Equals(this.ConsolidatedTypeName, other.ConsolidatedTypeName) && EqualityComparer<string>.Default.Equals(this.Stereotype, other.Stereotype) && EqualityComparer<string>.Default.Equals(this.StereotypeName, other.StereotypeName) && EqualityComparer<string>.Default.Equals(this.Type, other.Type) && EqualityComparer<string>.Default.Equals(this.TypeName, other.TypeName));

    /// <summary>
    /// Copy constructor behind with expressions and RelatedElementRef's copy; after ElementRef
    /// copies its part it copies the six values as they are, and being protected only this record
    /// and subclasses call it directly.
    /// </summary>
    protected TypedElementRef(TypedElementRef original) : base(original)
    {
        this.ConsolidatedType = original.ConsolidatedType;
        this.ConsolidatedTypeName = original.ConsolidatedTypeName;
        this.Stereotype = original.Stereotype;
        this.StereotypeName = original.StereotypeName;
        this.Type = original.Type;
        this.TypeName = original.TypeName;
    }

    #endregion
    #region Deconstructors

    /// <summary>
    /// Outputs values in constructor order, so var (c, v, n, ct, ctn, s, sn, t, tn) = r mirrors new
    /// TypedElementRef(c, v, n, ct, ctn, s, sn, t, tn); reordering breaks positional callers.
    /// </summary>
    public void Deconstruct(out string ContainerId, out string VersionId, out string Name, out ConsolidatedType ConsolidatedType, out string ConsolidatedTypeName, out string Stereotype, out string StereotypeName, out string Type, out string TypeName)
    {
        ContainerId = this.ContainerId;
        VersionId = this.VersionId;
        Name = this.Name;
        ConsolidatedType = this.ConsolidatedType;
        ConsolidatedTypeName = this.ConsolidatedTypeName;
        Stereotype = this.Stereotype;
        StereotypeName = this.StereotypeName;
        Type = this.Type;
        TypeName = this.TypeName;
    }
    #endregion
}
