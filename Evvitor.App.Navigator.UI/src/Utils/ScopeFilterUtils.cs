/*
 * Turns a scope-filter DTO into one OData-style filter string. Each non-empty list of roles,
 * locations, organizations and tags becomes a clause. The relation names those lists touch form
 * one extra clause, all clauses are joined with and, and an optional validity condition is
 * appended.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Utils;

public static class ScopeFilterUtils
{
    /// <summary>
    /// Creates a scopefilter string out of a scopefilter valuedto.
    /// </summary>
    /// <param name="scopeFilters">dtos</param>
    /// <param name="filterString"> the resulting string</param>
    /// <returns>true if any scopefilters present</returns>
    public static bool TryGetScopeFilterString(ScopeFilterValueDto? scopeFilters, out string filterString)
    {
        filterString = string.Empty;
        // A null or empty DTO gives false and an empty string; past this check the method returns
        // true even if no clause gets written.
        if (scopeFilters == null || scopeFilters.Count() == 0)
        {
            return false;
        }

        var filterList = new List<string>();
        var relations = new List<string>();

        var roles = scopeFilters.Roles;
        if (roles.Any())
        {
            // IDs are upper-cased before quoting; roles A and B give Roles/any(r: r/ContainerId eq
            // 'A' or r/ContainerId eq 'B').
            var rolesString = roles.Select(x => $"r/ContainerId eq '{x.ToString().ToUpper()}'");
            filterList.Add($"Roles/any(r: {string.Join(" or ", rolesString)})");
        }

        var locations = scopeFilters.Locations;
        if (locations.Any())
        {
            var locationsString = locations.Select(x =>
                $"(r/ContainerId eq '{x.ToString().ToUpper()}' and (r/Relation eq 'profileLocations' or r/Relation eq 'locationFilters') and r/IsAggregated eq false)");
            // An object passes this clause if it has a non-aggregated location relation to one of
            // the IDs, or if it has no non-aggregated location relation at all.
            filterList.Add(
                $"AggregatedRelations/any(r: {string.Join(" or ", locationsString)})" +
                " or not AggregatedRelations/any(r: (r/Relation eq 'profileLocations' or r/Relation eq 'locationFilters') and r/IsAggregated eq false)");
            relations.AddRange([
                "profileLocations", "locationFilters"
            ]);
        }

        var organizations = scopeFilters.Organizations;
        if (organizations.Any())
        {
            var organizationsString = organizations.Select(x =>
                $"(r/ContainerId eq '{x.ToString().ToUpper()}' and (r/Relation eq 'profileOrganizations' or r/Relation eq 'organizationFilters') and r/IsAggregated eq false)");
            filterList.Add(
                $"AggregatedRelations/any(r: {string.Join(" or ", organizationsString)})" +
                " or not AggregatedRelations/any(r: (r/Relation eq 'profileOrganizations' or r/Relation eq 'organizationFilters') and r/IsAggregated eq false)");
            relations.AddRange([
                "profileOrganizations",
                "organizationFilters"
            ]);
        }

        var tags = scopeFilters.Tags;
        if (tags.Any())
        {
            var tagsString =
                tags.Select(x =>
                    $"(r/ContainerId eq '{x.ToString().ToUpper()}' and (r/Relation eq 'profileTags' or r/Relation eq 'tagFilters') and r/IsAggregated eq false)");
            filterList.Add(
                $"AggregatedRelations/any(r: {string.Join(" or ", tagsString)})" +
                " or not AggregatedRelations/any(r: (r/Relation eq 'profileTags' or r/Relation eq 'tagFilters') and r/IsAggregated eq false)");
            relations.AddRange([
                "profileTags", "tagFilters"
            ]);
        }

        // Requires at least one aggregated relation of any selected kind; with locations and tags
        // chosen it lists profileLocations, locationFilters, profileTags and tagFilters in that
        // order.
        if (relations.Count > 0)
        {
            var sb = new StringBuilder("r/Relation eq '" + relations[0] + "'");

            foreach (var relation in relations.Skip(1))
            {
                sb.Append($" or r/Relation eq '{relation}'");
            }

            filterList.Add($"AggregatedRelations/any(r: {sb})");
        }

        var finalFilterBuilder = new StringBuilder();

        if (filterList.Count > 0)
        {
            // Each clause gets its own parentheses, so the or inside a location, organization or
            // tag clause binds before the and between clauses; clauses A and B give ((A) and (B)).
            finalFilterBuilder.Append("((");
            finalFilterBuilder.Append(string.Join(") and (", filterList));
            finalFilterBuilder.Append("))");
        }

        // With no other clause the conjunction is empty, so the string starts with two spaces
        // before (State eq 'inEffect').
        if (scopeFilters.ShowOnlyValidObjects)
        {
            finalFilterBuilder.Append(
                $" {(filterList.Count > 0 ? "and" : "")} (State eq 'inEffect')");
        }

        filterString = finalFilterBuilder.ToString();
        return true;
    }
}
