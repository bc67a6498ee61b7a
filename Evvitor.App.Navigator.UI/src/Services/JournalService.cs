/*
 * Loads journal data for the UI: each method turns a journal element and caller arguments into
 * search options, sends them through the injected search API, and reshapes the returned documents.
 * Most methods first reject an element with an empty version id by logging and returning an empty
 * result. The options always carry the tenant, the company and the current culture's LCID, then
 * are narrowed with chained field filters. On a non-success status or missing content the methods
 * return an empty list or result, except the attachment lookup, which returns null. The two
 * relation methods also page results, copy relation names onto each found document and return type
 * facets.
 */
using Refit;
using Evvitor.App.Navigator.UI.Authentication;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Utils;
using System.Collections.Immutable;
using System.Globalization;

namespace Evvitor.App.Navigator.UI.Services;

// Models.SortBy, Models.Search... below are the Navigator models', not Evvitor.App.Navigator.UI.Models.
using Models = Evvitor.App.Navigator.Models;

public class JournalService : IJournalService
{
    /// <summary>
    /// The only state of the service; the methods share nothing else, so they can be called in any
    /// order.
    /// </summary>
    private readonly ISearchApi _searchApi;

    public JournalService(ISearchApi searchApi)
    {
        _searchApi = searchApi;
    }

    /// <summary>
    /// Finds direct children of the element by matching their parent's version id or, in a
    /// parenthesised group, their parent's container id together with an empty parent version id.
    /// </summary>
    public async Task<ImmutableList<JournalElement>> GetChildElementsAsync(string tenantId, string companyId, IHasFullInformation element)
    {
        // Without a version id there is no parent value to filter on, so the error is logged and
        // an empty list returned instead of calling the API.
        if (element.VersionId == Guid.Empty)
        {
            Serilog.Log.Error("Could not load child elements because the current journal element did not have an Id.");
            return ImmutableList<JournalElement>.Empty;
        }

        var criteria = new JournalSearchOptions
        {
            CompanyId = companyId,
            Lcid = CultureInfo.CurrentCulture.LCID,
            OrderBy = Utils.Utils.GetSortByString(Models.SortBy.Text, Models.SortOrder.Descending),
            Size = 1000,
            Tenant = tenantId
        }
        .AppendFieldFilter("ParentElement/VersionId", [element.VersionId.ToString().ToUpperInvariant()])
        .AppendFieldFilter("ParentElement/ContainerId", [element.ContainerId.ToString().ToUpperInvariant()], Models.Search.LogicalOperator.Or, Models.Search.LogicalOperator.Or, Models.Search.Parenthesis.Open)
        .AppendFieldFilter("ParentElement/VersionId", [Guid.Empty.ToString()], Models.Search.LogicalOperator.Or, Models.Search.LogicalOperator.And, Models.Search.Parenthesis.Close);
        
        var response = await _searchApi.GetJournalElement(criteria);

        if (!response.IsSuccessStatusCode || response.Content is null)
        {
            return ImmutableList<JournalElement>.Empty;
        }

        // Sorted locally by Name ascending, so this order, not the server's Text ordering, is what
        // callers see.
        return response.Content.Values.Select(v => v.Document)
            .OrderBy(x => x.Name)
            .ToImmutableList();
    }

    /// <summary>
    /// Finds content of the given task types that belongs to the element, and orders it by how it
    /// is contained in the element's version.
    /// </summary>
    public async Task<ImmutableList<JournalElement>> GetContentAsync(string tenantId, string companyId, IHasFullInformation element, IEnumerable<string> taskTypes)
    {
        if (element.VersionId == Guid.Empty)
        {
            Serilog.Log.Error("Could not load tasks because the current journal element did not have an Id.");
            return ImmutableList<JournalElement>.Empty;
        }

        var criteria = new JournalSearchOptions
        {
            CompanyId = companyId,
            Lcid = CultureInfo.CurrentCulture.LCID,
            OrderBy = Utils.Utils.GetSortByString(Models.SortBy.Text, Models.SortOrder.Descending),
            Size = 1000,
            Tenant = tenantId
        }.AppendAnyContainingElementsFilter(element.ContainerId != element.VersionId ? element.VersionId.ToString() : null,
                element.ContainerId == element.VersionId ? element.ContainerId.ToString() : null)
        .AppendFieldFilter("Type", taskTypes);
        
        var response = await _searchApi.GetJournalElement(criteria);

        if (!response.IsSuccessStatusCode || response.Content is null)
        {
            return ImmutableList<JournalElement>.Empty;
        }

        // Ordering is done locally against the element's version id.
        return response.Content.Values.Select(v => v.Document).OrderByContainingElementSorting(element.VersionId.ToString()).ToImmutableList();
    }

    /// <summary>
    /// Fetches the link data for a set of relations in one request of up to batchSize results,
    /// taking only the first page.
    /// </summary>
    public async Task<ImmutableList<LinksElement>> GetRelationAttachmentsAsync(string tenantId, string companyId, IdentifiableElement[] relations,
        int batchSize)
    {
        // Relations with a version id are matched by VersionId; those without one fall back to
        // their ContainerId, and the two filters are joined with Or.
        var searchArgs = SearchUtils
            .CreateEvvitorSearchOptions(tenantId, companyId, CultureInfo.CurrentCulture.LCID, batchSize, 1).AppendFieldFilter("VersionId",
                relations.Where(x => x.VersionId != Guid.Empty).Select(x => x.VersionId.ToString())).AppendFieldFilter("ContainerId",
                relations.Where(x => x.VersionId == Guid.Empty).Select(x => x.ContainerId.ToString()), Models.Search.LogicalOperator.Or,
                Models.Search.LogicalOperator.Or).WithSelectFrom<LinksElement>();

        var response = await _searchApi.GetSearchResultAsync<LinksElement>(searchArgs);

        if (!response.IsSuccessStatusCode || response.Content is null)
        {
            // Unlike the other methods this returns null, so callers must check for null as well
            // as for an empty list.
            return null;
        }

        return response.Content.Values.Select(x => x.Document).ToImmutableList();
    }

    /// <summary>
    /// Pages through the elements this element points to, found by their reverse relations that
    /// name this element's id.
    /// </summary>
    public async Task<RelationsResult> GetRelationsAsync(string tenantId, string companyId, RelationWidgetSearchArgs args, IHasFullInformation element,
        IEnumerable<string> supportedAreas)
    {
        if (element.VersionId == Guid.Empty)
        {
            Serilog.Log.Error("Could not load relations because the current journal element did not have an Id.");
            return new RelationsResult();
        }
        else
        {
            // Searching is skipped when no aggregated relation has either id, since there would be
            // nothing to find; an empty list of relations also ends here.
            if (!element.AggregatedRelations.Any(x =>
                    x.VersionId != Guid.Empty ||
                    (x.VersionId == Guid.Empty && x.ContainerId != Guid.Empty)))
            {
                return new RelationsResult();
            }

            // Both the type facet and the relation-name facet are requested so the result can
            // offer filter choices.
            var options = new RelationsSearchOptions(["ConsolidatedTypeFacet", "AggregatedReverseRelations/RelationName"])
            {
                CompanyId = companyId,
                Lcid = CultureInfo.CurrentCulture.LCID,
                OrderBy = Utils.Utils.GetSortByString(args.SortBy, args.SortOrder),
            };

            // Trailing asterisks are trimmed and exactly one added, so "abc**" becomes "abc*" and
            // blank text becomes "*", a prefix or match-all search.
            options.SearchText = (string.IsNullOrWhiteSpace(args.FilterText) ? string.Empty : args.FilterText.TrimEnd('*')) + "*";
            options.Size = args.PageSize;
            // Page is counted from 1: page 3 with a page size of 20 skips 40 results.
            options.Skip = args.PageSize * (args.Page - 1);
            options.Tenant = tenantId;

            // Filters are added in order: reverse relation to this element, selected types,
            // selected relation names, then supported areas.
            var searchArgs = options
            .AppendSubFieldFilter("AggregatedReverseRelations", "VersionId", [element.ElementId.ToString().ToUpper()])
            .AppendFieldFilter("ConsolidatedType/Key", args.SelectedTypes)
            .AppendSubFieldFilter("AggregatedReverseRelations", "RelationName", args.SelectedRelationNames)
            .AppendFieldFilter("Area", supportedAreas);

            var response = await _searchApi.GetJournalElement(searchArgs);

            if (!response.IsSuccessStatusCode || response.Content is null)
            {
                return new RelationsResult();
            }

            var relations = response.Content.Values.Select(v => v.Document);
            foreach (var relation in relations)
            {
                // Names come from the element's own relations that match the document on both
                // container and version id, with duplicates removed.
                var relationNames = element.AggregatedRelations.Where(x => x.ContainerId == relation.ContainerId && x.VersionId == relation.VersionId)
                    .Select(x => x.RelationName).Distinct();

                relation.RelationNames = relationNames.ToImmutableList();
            }

            // A missing total count is reported as 0, and a type facet value without a count gets
            // 0 as well.
            return new RelationsResult
            {
                TotalCount = (int)(response.Content.TotalCount ?? 0),
                Elements = relations.ToImmutableList(),
                Types = response.Content.Facets.ConsolidatedTypeFacet
                    .ToAggregatedFacetInfos(true)
                    .ConvertAll(x => new EvvitorSearchFacetValue<Models.AggregatedFacetInfo>(x, x.Count.GetValueOrDefault()))
                    .ToImmutableList(),
                RelationNames = response.Content.Facets.RelationName.Select(x => x.Value)
                 .ToImmutableList(),
            };
        }
    }

    /// <summary>
    /// Pages through the elements that point to this element, either through their relations or by
    /// holding its container among their content elements.
    /// </summary>
    public async Task<RelationsResult> GetReverseRelationsAsync(string tenantId, string companyId, RelationWidgetSearchArgs args, IHasFullInformation element,
        IEnumerable<string> supportedAreas)
    {
        if (element.VersionId == Guid.Empty)
        {
            Serilog.Log.Error("Could not load tasks because the current journal element did not have an Id.");
            return new RelationsResult();
        }
        else
        {
            // With no usable reverse relation the search still runs for versionable content types,
            // because the content-element filter can match them.
            if (!element.AggregatedReverseRelations.Any(x =>
                    x.VersionId != Guid.Empty ||
                    (x.VersionId == Guid.Empty && x.ContainerId != Guid.Empty)))
            {
                if (!Utils.Constants.IsVersionableContent(element.Type))
                {
                    return new RelationsResult();
                }
            }

            var options = new RelationsSearchOptions(["ConsolidatedTypeFacet"])
            {
                CompanyId = companyId,
                Lcid = CultureInfo.CurrentCulture.LCID,
                OrderBy = Utils.Utils.GetSortByString(args.SortBy, args.SortOrder),
            };

            options.SearchText = (string.IsNullOrWhiteSpace(args.FilterText) ? string.Empty : args.FilterText.TrimEnd('*')) + "*";
            options.Size = args.PageSize;
            options.Skip = args.PageSize * (args.Page - 1);
            options.Tenant = tenantId;

            // The parenthesis arguments group the relation match with the content-element
            // container match, so either one satisfies that part before the type, name and area
            // filters apply.
            var searchArgs = options
            .AppendSubFieldFilter("AggregatedRelations", "VersionId", [element.ElementId.ToString().ToUpper()], Models.Search.LogicalOperator.Or, Models.Search.LogicalOperator.And, Models.Search.Parenthesis.Open)
            .AppendSubFieldFilter("ContentElements", "ContainerId", [element.ContainerId.ToString().ToUpper()], Models.Search.LogicalOperator.Or, Models.Search.LogicalOperator.Or, Models.Search.Parenthesis.Close)
            .AppendFieldFilter("ConsolidatedType/Key", args.SelectedTypes)
            .AppendSubFieldFilter("AggregatedRelations", "RelationName", args.SelectedRelationNames)
            .AppendFieldFilter("Area", supportedAreas);

            var response = await _searchApi.GetJournalElement(searchArgs);

            if (!response.IsSuccessStatusCode || response.Content is null)
            {
                return new RelationsResult();
            }

            var relations = response.Content.Values.Select(v => v.Document);
            foreach (var relation in relations)
            {
                // Each document's own relations that point to this element supply the names, using
                // the passive name because the relation is seen from this side.
                var relationNames = relation.AggregatedRelations.Where(x => x.ContainerId == element.ContainerId && x.VersionId == element.VersionId)
                    .Select(x => x.PassiveName).Distinct();

                relation.RelationNames = relationNames.ToImmutableList();
            }

            // A second single-result query for the element itself supplies the relation-name
            // facet, so the offered names come from the element's reverse relations rather than
            // from the filtered page.
            var searchArgsFirst = new RelationsSearchOptions(["AggregatedReverseRelations/RelationName"])
            {
                CompanyId = companyId,
                Lcid = CultureInfo.CurrentCulture.LCID,
                Size = 1,
                Tenant = tenantId,
                OrderBy = Utils.Utils.GetSortByString(Models.SortBy.Text, Models.SortOrder.Descending),
                Mode = Models.Search.ViewMode.Default
            }
            .AppendFieldFilter("VersionId", [element.ElementId.ToString()]);

            // A failure here only empties RelationNames; the main results are still returned.
            var responseFirst = await _searchApi.GetJournalElement(searchArgsFirst);
            return new RelationsResult
            {
                TotalCount = (int)(response.Content.TotalCount ?? 0),
                Elements = relations.ToImmutableList(),
                Types = response.Content.Facets.ConsolidatedTypeFacet
                    .ToAggregatedFacetInfos(true)
                    .ConvertAll(x => new EvvitorSearchFacetValue<Models.AggregatedFacetInfo>(x, x.Count.GetValueOrDefault()))
                    .ToImmutableList(),
                RelationNames = responseFirst.IsSuccessStatusCode && responseFirst.Content is not null
                    ? responseFirst.Content.Facets.RelationName.Select(x => x.Value)
                 .ToImmutableList()
                    : ImmutableList<string>.Empty
            };
        }
    }

    /// <summary>
    /// Loads the trainings linked to the element and to any given tasks, in one query.
    /// </summary>
    public async Task<ImmutableList<JournalElement>> GetTrainingsAsync(string tenantId, string companyId, IHasFullInformation element, IEnumerable<JournalElement> tasks = null)
    {
        if (element.VersionId == Guid.Empty)
        {
            Serilog.Log.Error("Could not load tasks because the current journal element did not have an Id.");
            return ImmutableList<JournalElement>.Empty;
        }

        // A null task list is treated as empty, so only the element's own relations are used.
        tasks ??= [];

        var relations = element.GetAggregatedRelatedElements("trainings", ["learningUnits"]);

        var taskRelations = tasks
            .SelectMany(t => t.GetAggregatedRelatedElements("trainings", ["learningUnits"]));

        // UnionBy on VersionId drops trainings shared by the element and its tasks; the element's
        // entry is kept when both have one.
        var union = relations
            .UnionBy(taskRelations, k => k.VersionId);

        // With no related trainings, no request is sent.
        if (!union.Any())
        {
            return ImmutableList<JournalElement>.Empty;
        }

        var criteria = new JournalSearchOptions
        {
            CompanyId = companyId,
            Lcid = CultureInfo.CurrentCulture.LCID,
            OrderBy = Utils.Utils.GetSortByString(Models.SortBy.Text, Models.SortOrder.Descending),
            Size = 1000,
            Tenant = tenantId
        }.AppendFieldFilter("VersionId", union.Select(x => x.VersionId.ToString()));
        
        var response = await _searchApi.GetJournalElement(criteria);

        if (!response.IsSuccessStatusCode || response.Content is null)
        {
            return ImmutableList<JournalElement>.Empty;
        }

        // Sorted locally by Name ascending, as with child elements.
        return response.Content.Values.Select(v => v.Document)
            .OrderBy(x => x.Name)
            .ToImmutableList();
    }
}
