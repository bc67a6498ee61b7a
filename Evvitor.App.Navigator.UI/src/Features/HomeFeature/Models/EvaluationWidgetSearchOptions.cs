using System;
using Evvitor.App.Navigator.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

/// <summary>
/// Represents search options for the evaluation widget in Evvitor App.
/// </summary>
/// <remarks>Use this type to configure search parameters and facets when performing searches
/// within the evaluation widget. This class inherits from <see cref="EvvitorSearchOptionsBase"/> and provides a
/// predefined set of facets relevant to evaluation-related data.</remarks>
public record EvaluationWidgetSearchOptions : EvvitorSearchOptionsBase
{
  /// <summary>
  /// Four facets separated by semicolons; the type, participant and state facets return at most
  /// 1000 buckets each, and the validity date is bucketed per month.
  /// </summary>
  private const string FACETS_ALL =
    "ConsolidatedTypeFacet,count:1000;ParticipantsFacet,count:1000;State,count:1000;ValidFromInfo/Value,interval:month";

  /// <summary>
  /// Always the fixed facet list, no matter which options are set.
  /// </summary>
  public override string Facets => FACETS_ALL;

  /// <summary>
  /// Returns a string that represents the current object.
  /// </summary>
  /// <returns>A string that represents the current object.</returns>
  /// <remarks>
  /// This method should only be used for logging and debugging purposes.
  /// </remarks>
  /// <seealso href="https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/builtin-types/record#built-in-formatting-for-display"/>
  public override string ToString()
  {
    var builder = new System.Text.StringBuilder();
    builder.Append(nameof(EvaluationWidgetSearchOptions));
    builder.Append(" { ");
    // The base PrintMembers decides whether any members were written and so whether the padding
    // space is added.
    if (this.PrintMembers(builder))
    {
      builder.Append(' ');
    }

    builder.Append('}');
    return builder.ToString();
  }

  protected override bool PrintMembers(System.Text.StringBuilder builder)
  {
    return base.PrintMembers(builder);
  }

  public override int GetHashCode()
    => base.GetHashCode();

  /// <summary>
  /// Beyond reference identity, equality rests entirely on the base members; EqualityContract keeps
  /// other derived option types from comparing equal.
  /// </summary>
  public virtual bool Equals(EvaluationWidgetSearchOptions? other)
    => ReferenceEquals(this, other) || base.Equals((EvvitorSearchOptionsBase?)other);

  /// <summary>
  /// Makes instances of this type unequal to base or sibling option records that hold the same
  /// values.
  /// </summary>
  protected override Type EqualityContract => typeof(EvaluationWidgetSearchOptions);
}
