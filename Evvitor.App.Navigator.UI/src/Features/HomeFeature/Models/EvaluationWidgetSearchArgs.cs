using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

public sealed record EvaluationWidgetSearchArgs
{
  #region Identification Properties

  /// <summary>
  /// Gets or sets the assignees for the search.
  /// </summary>
  public Assignees Assignees { get; init; } = new();

  /// <summary>
  /// Gets the unique identifier of the company for which the search is performed.
  /// </summary>
  public string CompanyId { get; }

  /// <summary>
  /// Gets or sets the current scope filters.
  /// </summary>
  /// <remarks>
  /// See <see cref="EnableScopeFilters"/>
  /// </remarks>
  public ScopeFilterValueDto CurrentScopeFilters { get; set; } = new(new List<Guid>(), new List<Guid>(), new List<Guid>(), new List<string>(), new List<Guid>(), false);

  /// <summary>
  /// Gets or sets a value indicating whether to enable scope filters.
  /// </summary>
  public bool EnableScopeFilters { get; set; } = true;

  /// <summary>
  /// Gets or sets the information types to filter by.
  /// </summary>
  public HashSet<TypeOfInformationFilterModel> InfoTypeFilterValues { get; init; } = [];

  /// <summary>
  /// Gets or sets the search term.
  /// </summary>
  public string SearchTerm { get; init; }

  /// <summary>
  /// Gets the supported lifecycle-state IDs.
  /// </summary>
  public static ImmutableList<string> SupportedStates { get; } =
  [
    "inReview",
    "inEffect",
    "released",
  ];

  #endregion
  #region Navigation Properties

  /// <summary>
  /// Gets or sets the selected states for the search.
  /// </summary>
  public ImmutableList<string> SelectedStates { get; init; } = ImmutableList.Create<string>();

  /// <summary>
  /// Gets or sets the selected timespan for the search.
  /// </summary>
  public Timespan SelectedTimespan { get; set; } = Timespan.Empty;

  /// <summary>
  /// Gets or sets the sort criteria for the search.
  /// </summary>
  public SortBy SortBy { get; init; }

  /// <summary>
  /// Gets or sets the sort order for the search.
  /// </summary>
  public SortOrder SortOrder { get; init; }

  #endregion
  #region Constructors

  /// <summary>
  /// Initializes a new instance of the <see cref="EvaluationWidgetSearchArgs"/> class.
  /// </summary>
  public EvaluationWidgetSearchArgs(
    string? companyId = null,
    string? tenantId = null,
    string? searchTerm = null,
    Assignees? assignees = null,
    IEnumerable<TypeOfInformationFilterModel>? types = null,
    IEnumerable<string>? selectedStates = null,
    Timespan? selectedTimespan = null,
    SortBy sortBy = default,
    SortOrder sortOrder = default,
    bool enableScopeFilters = true)
  {
    // CompanyId and TenantId are stored as given, even when empty; IsValid is what rejects blank
    // values.
    CompanyId = companyId;
    SearchTerm = searchTerm;
    TenantId = tenantId;
    Assignees = assignees ?? new();
    // Duplicate types collapse into one entry here because they are collected into a HashSet.
    InfoTypeFilterValues = types?.ToHashSet() ?? [];
    // A null selectedStates means all SupportedStates, while an empty sequence stays empty and
    // selects no state.
    SelectedStates = selectedStates?.ToImmutableList() ?? SupportedStates;
    SelectedTimespan = selectedTimespan ?? Timespan.Empty;
    SortBy = sortBy;
    SortOrder = sortOrder;
    EnableScopeFilters = enableScopeFilters;
  }

  #endregion
  #region Improved State Management

  /// <summary>
  /// Gets the tenant identification for which the search is performed.
  /// </summary>
  public string TenantId { get; }

  #endregion
  #region Improved State Management

  /// <summary>
  /// Compares every field this type declares. SelectedStates must match element by element in the
  /// same order, so the same states in a different order count as unequal.
  /// </summary>
  public bool Equals(EvaluationWidgetSearchArgs? other)
  {
    if (ReferenceEquals(this, other))
    {
      return true;
    }

    if (other is null)
    {
      return false;
    }

    if (this.CompanyId != other.CompanyId)
    {
      return false;
    }

    if (this.TenantId != other.TenantId)
    {
      return false;
    }

    if (this.SearchTerm != other.SearchTerm)
    {
      return false;
    }

    if (this.SortBy != other.SortBy)
    {
      return false;
    }

    if (this.SortOrder != other.SortOrder)
    {
      return false;
    }

    // Order-sensitive: ["inEffect","released"] and ["released","inEffect"] compare as different.
    if (!this.SelectedStates.SequenceEqual(other.SelectedStates))
    {
      return false;
    }

    if (this.SelectedTimespan != other.SelectedTimespan)
    {
      return false;
    }

    if (!this.Assignees.Equals(other.Assignees))
    {
      return false;
    }

    if (!this.InfoTypeFilterValues.SequenceEqual(other.InfoTypeFilterValues))
    {
      return false;
    }

    // Scope filters count toward equality even when EnableScopeFilters is false.
    if (!this.CurrentScopeFilters.Equals(other.CurrentScopeFilters))
    {
      return false;
    }

    if (this.EnableScopeFilters != other.EnableScopeFilters)
    {
      return false;
    }

    return true;
  }

  /// <summary>
  /// Determines whether the search arguments are valid.
  /// </summary>
  /// <returns>True if the search arguments are valid; otherwise, false.</returns>
  public bool IsValid()
  {
    // Only company and tenant are checked; null, empty or whitespace-only in either makes the
    // arguments invalid. Every other field may be left at its default.
    return !string.IsNullOrWhiteSpace(this.CompanyId) && !string.IsNullOrWhiteSpace(this.TenantId);
  }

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
    builder.Append(nameof(EvaluationWidgetSearchArgs));
    builder.Append(" { ");
    // PrintMembers always returns true, so a space always precedes the closing brace, giving
    // "EvaluationWidgetSearchArgs { Assignees = ..., TenantId = x }".
    if (PrintMembers(builder))
    {
      builder.Append(' ');
    }

    builder.Append('}');
    return builder.ToString();
  }

  private bool PrintMembers(System.Text.StringBuilder builder)
  {
    // Throws InsufficientExecutionStackException instead of overflowing the stack if member
    // formatting recurses too deeply.
    System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
    builder.Append(nameof(Assignees));
    builder.Append(" = ");
    // The cast to object lets null members print as nothing instead of failing; collections print
    // via their own ToString.
    builder.Append((object?)this.Assignees);
    builder.Append(", ");
    builder.Append(nameof(CompanyId));
    builder.Append(" = ");
    builder.Append((object?)this.CompanyId);
    builder.Append(", ");
    builder.Append(nameof(CurrentScopeFilters));
    builder.Append(" = ");
    builder.Append((object?)this.CurrentScopeFilters);
    builder.Append(", ");
    builder.Append(nameof(EnableScopeFilters));
    builder.Append(" = ");
    builder.Append(this.EnableScopeFilters.ToString());
    builder.Append(", ");
    builder.Append(nameof(InfoTypeFilterValues));
    builder.Append(" = ");
    builder.Append((object?)this.InfoTypeFilterValues);
    builder.Append(", ");
    builder.Append(nameof(SearchTerm));
    builder.Append(" = ");
    builder.Append((object?)this.SearchTerm);
    builder.Append(", ");
    builder.Append(nameof(SelectedStates));
    builder.Append(" = ");
    builder.Append((object?)this.SelectedStates);
    builder.Append(", ");
    builder.Append(nameof(SelectedTimespan));
    builder.Append(" = ");
    builder.Append((object?)this.SelectedTimespan);
    builder.Append(", ");
    builder.Append(nameof(SortBy));
    builder.Append(" = ");
    builder.Append(this.SortBy.ToString());
    builder.Append(", ");
    builder.Append(nameof(SortOrder));
    builder.Append(" = ");
    builder.Append(this.SortOrder.ToString());
    builder.Append(", ");
    builder.Append(nameof(TenantId));
    builder.Append(" = ");
    builder.Append((object?)this.TenantId);
    return true;
  }

  /// <summary>
  /// Combines EqualityContract and every member with the multiplier -1521134295, in declaration
  /// order.
  /// </summary>
  public override int GetHashCode()
    => ((((((((((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
      + System.Collections.Generic.EqualityComparer<Evvitor.App.Navigator.UI.Models.Assignees>.Default.GetHashCode(Assignees)) * -1521134295
      + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(CompanyId)) * -1521134295
      + System.Collections.Generic.EqualityComparer<Evvitor.Service.Profile.Models.ScopeFilter.ScopeFilterValueDto>.Default.GetHashCode(CurrentScopeFilters)) * -1521134295
      + System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(EnableScopeFilters)) * -1521134295
      + SequenceHash(InfoTypeFilterValues)) * -1521134295
      + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(SearchTerm)) * -1521134295
      + SequenceHash(SelectedStates)) * -1521134295
      + System.Collections.Generic.EqualityComparer<Evvitor.App.Navigator.UI.Models.Timespan>.Default.GetHashCode(SelectedTimespan)) * -1521134295
      + System.Collections.Generic.EqualityComparer<Evvitor.App.Navigator.Models.SortBy>.Default.GetHashCode(SortBy)) * -1521134295
      + System.Collections.Generic.EqualityComparer<Evvitor.App.Navigator.Models.SortOrder>.Default.GetHashCode(SortOrder)) * -1521134295
      + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(TenantId);

  private static int SequenceHash<T>(IEnumerable<T> items)
  {
    var hash = 0;
    foreach (var item in items)
    {
      hash = hash * -1521134295 + (item is null ? 0 : EqualityComparer<T>.Default.GetHashCode(item));
    }

    return hash;
  }

  /// <summary>
  /// Initializes a new instance of the EvaluationWidgetSearchArgs class by copying the values from an existing instance.
  /// </summary>
  /// <param name="original">The original EvaluationWidgetSearchArgs instance to copy values from.</param>
  private EvaluationWidgetSearchArgs(EvaluationWidgetSearchArgs original)
  {
    // Used by record 'with' expressions. Collections and reference members are shared, not copied,
    // so mutating InfoTypeFilterValues on a copy also changes the original.
    this.Assignees = original.Assignees;
    this.CompanyId = original.CompanyId;
    this.CurrentScopeFilters = original.CurrentScopeFilters;
    this.EnableScopeFilters = original.EnableScopeFilters;
    this.InfoTypeFilterValues = original.InfoTypeFilterValues;
    this.SearchTerm = original.SearchTerm;
    this.SelectedStates = original.SelectedStates;
    this.SelectedTimespan = original.SelectedTimespan;
    this.SortBy = original.SortBy;
    this.SortOrder = original.SortOrder;
    this.TenantId = original.TenantId;
  }

  #endregion
}
