/*
 * Builds search options for four process-journey queries, sends them through the search API and
 * unwraps each hit's Document. Every query is stamped with the tenant, the company and the current
 * culture's LCID, then narrowed by chained Append filter calls. A non-success response, missing
 * content or zero hits becomes an empty list, or a new parent object, instead of an exception. The
 * service keeps no state beyond the API client.
 */
using System.Collections.Immutable;
using Serilog;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Services;

public class JourneyService : IJourneyService
{
    private readonly ISearchApi _searchApi;

    public JourneyService(ISearchApi searchApi)
    {
        _searchApi = searchApi;
    }

    public async Task<ImmutableList<ProcessJourneyContentElement>> GetProcessJourneyContentElements(Guid elementId, string tenantId, string companyId, string[] types)
    {
        // An empty Guid is treated as a missing id, so it is logged as an error and no search is
        // sent.
        if (elementId == Guid.Empty)
        {
            Log.Error("Could not load tasks because the current graphic element did not have an Id.");
            return ImmutableList<ProcessJourneyContentElement>.Empty;
        }

        var searchOptions = new ProcessJourneySearchOptions
        {
            CompanyId = companyId,
            Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
            Size = 1000,
            OrderBy = Utils.Utils.GetSortByString(SortBy.Title, SortOrder.Ascending),
            Tenant = tenantId,
            SearchOnlyForVersionableElements = false
        }
        .AppendAnyContainingElementsFilter(elementId.ToString().ToLowerInvariant())
        .AppendFieldFilter("Type", types, LogicalOperator.Or);

        var response = await _searchApi.GetProcessJourneyContentElements(searchOptions);
        if (!response.IsSuccessStatusCode || response.Content == null || response.Content.Values.Count == 0)
        {
            return ImmutableList<ProcessJourneyContentElement>.Empty;
        }

        return response.Content.Values.Select(x => x.Document).ToImmutableList();
    }

    public async Task<ProcessJourneyParentElement> GetProcessJourneyParentElement(Guid elementId, string tenantId, string companyId)
    {
        // Matches an element whose VersionId or ContainerId equals the id, and Size 1 keeps at
        // most the first hit.
        var searchOptions = new ProcessJourneySearchOptions
        {
            CompanyId = companyId,
            CustomFilter = $"(VersionId eq '{elementId}' or ContainerId eq '{elementId}')",
            Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
            Size = 1,
            Tenant = tenantId
        };

        var response = await _searchApi.GetProcessJourneyParentElement(searchOptions);
        if (!response.IsSuccessStatusCode || response.Content == null || response.Content.Values.Count == 0)
        {
            // A missing parent comes back as an object with default values rather than null.
            return new();
        }

        return response.Content.Values[0].Document;
    }

    public async Task<ImmutableList<ProcessJourneyRelation>> GetProcessJourneyRelations(IEnumerable<Guid> elementIds, string tenantId, string companyId, string[] types = null)
    {
        // Any() enumerates the ids here and Select enumerates them again below, so a lazily
        // computed sequence is evaluated twice.
        if (!elementIds.Any())
        {
            Log.Error("Could not load tasks because there are no ids given.");
            return ImmutableList<ProcessJourneyRelation>.Empty;
        }

        // Unlike the other list queries, this one adds IsCurrentVersion, so only current versions
        // of the given ids are returned.
        var searchOptions = new ProcessJourneySearchOptions
        {
            CompanyId = companyId,
            Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
            Size = 1000,
            OrderBy = Utils.Utils.GetSortByString(SortBy.Title, SortOrder.Ascending),
            Tenant = tenantId,
            SearchOnlyForVersionableElements = false,
            IsCurrentVersion =  true
        }.AppendFieldFilter("VersionId", elementIds.Select(x => x.ToString()), LogicalOperator.Or);

        // The Type filter is optional here: with null or no types, relations of every type are
        // returned for the given ids.
        if (types != null && types.Any())
        {
            searchOptions = searchOptions.AppendFieldFilter("Type", types, LogicalOperator.Or);
        }

        var response = await _searchApi.GetProcessJourneyRelations(searchOptions);
        if (!response.IsSuccessStatusCode || response.Content == null || response.Content.Values.Count == 0)
        {
            return ImmutableList<ProcessJourneyRelation>.Empty;
        }

        return response.Content.Values.Select(x => x.Document).ToImmutableList();
    }

    public async Task<ImmutableList<ProcessJourneyTask>> GetProcessJourneyTasks(IEnumerable<Guid> containerIds, string tenantId, string companyId, string[] types)
    {
        // As with relations, the container ids are enumerated once by this check and again when
        // the filter is built.
        if (!containerIds.Any())
        {
            Log.Error("Could not load tasks because there are no ids given.");
            return ImmutableList<ProcessJourneyTask>.Empty;
        }

        var searchOptions = new ProcessJourneySearchOptions
        {
            CompanyId = companyId,
            Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
            Size = 1000,
            OrderBy = Utils.Utils.GetSortByString(SortBy.Title, SortOrder.Ascending),
            Tenant = tenantId,
            SearchOnlyForVersionableElements = false
        }
        .AppendFieldFilter("ContainerId", containerIds.Select(x => x.ToString()), LogicalOperator.Or)
        .AppendFieldFilter("Type", types, LogicalOperator.Or);

        var response = await _searchApi.GetProcessJourneyTasks(searchOptions);
        if (!response.IsSuccessStatusCode || response.Content == null || response.Content.Values.Count == 0)
        {
            return ImmutableList<ProcessJourneyTask>.Empty;
        }

        // ToImmutableList keeps the order the search returned, which was requested as title
        // ascending.
        return response.Content.Values.Select(x => x.Document).ToImmutableList();
    }
}
