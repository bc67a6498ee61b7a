/*
 * Holds the criteria behind the dashboard overview widget's search: company and tenant, areas,
 * sorting, scope, assignee, information-type and date filters, and a free-text term. Equals
 * compares every criterion field by field, while GetHashCode mixes only the company, tenant, sort
 * settings, areas and scope-filter switch. Two equal instances therefore share a hash, and
 * instances that differ only in filters or term may collide. IsValid gates on the identifiers a
 * search needs, and FilterCount tallies the filters a user has picked.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;

using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

public sealed record DashboardSearchArgs
{
    public List<string> Areas { get; init; } = new();
    public Assignees Assignees { get; init; } = new();
    public string CompanyId { get; init; } = null!;
    public bool EnableScopeFilters { get; init; } = true;
    public ScopeFilterValueDto ScopeFilters { get; init; } = new([], [], [], [], [], false);
    public SortBy SortBy { get; init; } = SortBy.VersionDate;
    public SortOrder SortOrder { get; init; } = SortOrder.Descending;
    public string TenantId { get; init; } = null!;

    // The search term.
    public string SearchTerm { get; set; } = string.Empty;

    public int FilterCount => GetFilterCount();

    // Informational type filter values.
    public ImmutableDictionary<string, HashSet<TypeOfInformationFilterModel>>
        InfoTypeFilterValues { get; init; } =
        ImmutableDictionary<string, HashSet<TypeOfInformationFilterModel>>.Empty;

    // Datetime range from the component.
    public DateTimeSet ValidFrom { get; init; } = DateTimeSet.Empty;

    /// <summary>
    /// Areas must match in order, so ["a","b"] and ["b","a"] are unequal; InfoTypeFilterValues is
    /// compared entry by entry in enumeration order.
    /// </summary>
    public bool Equals(DashboardSearchArgs? other)
    {
        if (other is null)
        {
            return false;
        }

        if (CompanyId != other.CompanyId)
        {
            return false;
        }

        if (TenantId != other.TenantId)
        {
            return false;
        }

        if (SortBy != other.SortBy)
        {
            return false;
        }

        if (SortOrder != other.SortOrder)
        {
            return false;
        }

        if (!Areas.SequenceEqual(other.Areas))
        {
            return false;
        }

        if (!ScopeFilters.Equals(other.ScopeFilters))
        {
            return false;
        }

        if (SearchTerm != other.SearchTerm)
        {
            return false;
        }

        if (!InfoTypeFilterValues.SequenceEqual(other.InfoTypeFilterValues))
        {
            return false;
        }

        if (Assignees != other.Assignees)
        {
            return false;
        }

        if (ValidFrom != other.ValidFrom)
        {
            return false;
        }

        if (EnableScopeFilters != other.EnableScopeFilters) { return false; }

        return true;
    }

    /// <summary>
    /// Fields left out here, such as SearchTerm and the filters, only widen collisions; they never
    /// make equal instances hash differently.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(CompanyId);
        hash.Add(TenantId);
        hash.Add(SortBy);
        hash.Add(SortOrder);
        if (Areas is not null)
        {
            foreach (var area in Areas)
            {
                hash.Add(area);
            }
        }

        hash.Add(EnableScopeFilters);
        return hash.ToHashCode();
    }

    /// <summary>
    /// A null Areas makes Areas?.Count null, and null &gt; 0 is false, so the result is false.
    /// </summary>
    public bool IsValid() => !string.IsNullOrWhiteSpace(CompanyId) &&
                             !string.IsNullOrWhiteSpace(TenantId) &&
                             Areas?.Count > 0;

    /// <summary>
    /// Scope filters, areas and sorting are not counted; e.g. two info-type values, one author,
    /// only a lower date bound and a non-blank term give 2+1+1+1 = 5.
    /// </summary>
    private int GetFilterCount() => InfoTypeFilterValues.SelectMany(x => x.Value)
                                        .Count() + Assignees.Authors.Count + Assignees.Responsibles.Count
                                                 + (ValidFrom.LowerBound.HasValue ? 1 : 0) + (ValidFrom.UpperBound.HasValue ? 1 : 0) +
                                                 (!string.IsNullOrWhiteSpace(SearchTerm) ? 1 : 0);
}
