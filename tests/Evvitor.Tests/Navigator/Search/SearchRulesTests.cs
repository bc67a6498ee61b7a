/*
 * Unit tests with no rendering or HTTP: they call SearchUtils, the search extension methods and
 * SearchResultReducers directly. They compare exact filter strings, mapped values and state
 * slices. Ben and Anna are fixed user refs shared by several tests, and their ids come out
 * upper-cased in filter strings.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Utils;
using SearchUserRef = Evvitor.Service.Search.Models.Documents.UserRef;

namespace Evvitor.Tests.Navigator.Search;

/// <summary>
/// The rules the search job builds on: SearchUtils' filters, sort and paging, SearchExtensions'
/// user mapping, SearchResultExtensions' facets and elements, and SearchResultReducers.
/// </summary>
public class SearchRulesTests
{
    /// <summary>
    /// Fixed ids let the expected filter strings be written literally.
    /// </summary>
    private static readonly UserRef Ben = new() { Name = "Ben", UserId = Guid.Parse("23b8c1e9-3924-46de-beb1-3b9046685257") };
    private static readonly UserRef Anna = new() { Name = "Anna", UserId = Guid.Parse("bdd640fb-0667-4ad1-9c80-317fa3b1799d") };

    [Fact]
    public void CreateEvvitorSearchOptions_AndsEveryActiveFilterAndPagesFromOne()
    {
        // Page 3 of 12 and a whitespace-only term exercise the paging and default search text;
        // only the second facet is selected, and its name contains a quote.
        var options = SearchUtils.CreateEvvitorSearchOptions("t", "demo", 1033, pageSize: 12, pageIndex: 3, sortBy: SortBy.Name, sortOrder: SortOrder.Descending,
            facets: [new AggregatedFacetInfo { FacetId = "processes" }, new AggregatedFacetInfo { FacetId = "it's", IsSelected = true }],
            validFromLower: new DateTime(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc), validFromUpper: new DateTime(2025, 2, 1, 0, 0, 0, DateTimeKind.Utc),
            typeOfInformationFilters: [new("Processes", "process"), new("Processes", "task")],
            organizations: [new MultiselectItem { Id = "abc-d", Name = "Finance" }],
            responsibles: [Anna], authors: [Ben], selectedStates: ["inWork"], searchTerm: "  ");

        // A blank term becomes "*", which matches everything.
        Assert.Equal("*", options.SearchText);
        // Paging counts from one: (3 − 1) × 12 = 24.
        Assert.Equal(24, options.Skip);
        Assert.Equal("Name desc", options.OrderBy);
        // The unselected facet is absent, the quote in "it's" is doubled, the dates use round-trip
        // format with +00:00, responsibles and authors are OR'ed in one group, and the
        // organization id is upper-cased.
        Assert.Equal(
            "(ConsolidatedType/Area eq 'it''s')"
            + " and (VersionHistory/any(vh: vh/ValidFrom ge 2025-01-01T00:00:00.0000000+00:00 and vh/ValidFrom le 2025-02-01T00:00:00.0000000+00:00))"
            + " and (ConsolidatedType/Key eq 'process' or ConsolidatedType/Key eq 'task')"
            + " and ((Responsible/UserId eq 'BDD640FB-0667-4AD1-9C80-317FA3B1799D') or (Author/UserId eq '23B8C1E9-3924-46DE-BEB1-3B9046685257'))"
            + " and AggregatedRelations/any(r: (r/ContainerId eq 'ABC-D' and (r/Relation eq 'multipleOrganisations' or r/Relation eq 'globalOrganisations') and r/IsAggregated eq false))"
            + " and (State eq 'inWork')",
            options.CustomFilter);
        // Filter puts the versionable clause first and then the custom filter in parentheses.
        Assert.StartsWith("(VersionId ne '00000000-0000-0000-0000-000000000000') and ((ConsolidatedType/Area", options.Filter);
    }

    [Theory]
    [InlineData("p1", null, "(ContainingElements/any(element: element/VersionId eq 'P1'))")]
    [InlineData("p1", "c1", "((ContainingElements/any(element: element/VersionId eq 'P1')) or (ContainingElements/any(element: element/ContainerId eq 'C1')))")]
    [InlineData(null, null, "x eq 1")]
    public void AppendAnyContainingElementsFilter_GroupsVersionOrContainerOnACopy(string? versionId, string? containerId, string expected)
    {
        // In the row without a version, the source already has a filter, which must come back
        // unchanged.
        var source = new EvvitorSearchOptions { CustomFilter = versionId is null ? "x eq 1" : null };

        // The filter goes onto a returned copy; the source's CustomFilter stays as it was.
        var copy = source.AppendAnyContainingElementsFilter(versionId, containerId);

        Assert.Equal(expected, copy.CustomFilter);
        Assert.Equal(versionId is null ? "x eq 1" : null, source.CustomFilter);
    }

    [Fact]
    public void AppendFilters_JoinValuesAndBracketsAsAsked()
    {
        // Null values are skipped and quotes doubled. Parenthesis.Open and Close bracket the first
        // two filters together, joined by Or, and the later filters are joined with and.
        var options = new EvvitorSearchOptions()
            .AppendFieldFilter("Type", ["a", null!, "b'c"], useParenthesis: Parenthesis.Open)
            .AppendSubFieldFilter("Roles", "Key", ["r"], appendOperator: LogicalOperator.Or, useParenthesis: Parenthesis.Close)
            .AppendSearchInFilter("Tag", ["x", "y"])
            .AppendSearchIsMatchFilter("Name", ["o'k"]);

        Assert.Equal("((Type eq 'a' or Type eq 'b''c') or (Roles/any(x: x/Key eq 'r'))) and search.in(Tag, 'x,y') and search.ismatch('\"o''k\"', 'Name')", options.CustomFilter);
        // An empty value list returns the same instance unchanged.
        Assert.Same(options, options.AppendFieldFilter("Type", []));
    }

    [Fact]
    public void Filter_KeepsTheVersionableClauseOverEveryBranchOfAnOrAppendedFilter()
    {
        // As the relation attachments search builds it: versions or, for relations without one, containers.
        var options = SearchUtils.CreateEvvitorSearchOptions("t", "demo", 1033, 10, 1)
            .AppendFieldFilter("VersionId", ["a"])
            .AppendFieldFilter("ContainerId", ["c"], LogicalOperator.Or, LogicalOperator.Or);

        // The OR'ed custom filter is wrapped whole, so the versionable clause applies to both
        // branches; values keep their case here.
        Assert.Equal("(VersionId ne '00000000-0000-0000-0000-000000000000') and ((VersionId eq 'a') or (ContainerId eq 'c'))", options.Filter);
    }

    [Theory]
    [InlineData("23b8c1e9-3924-46de-beb1-3b9046685257", "23b8c1e9-3924-46de-beb1-3b9046685257")]
    [InlineData("not a guid", "00000000-0000-0000-0000-000000000000")]
    public void ToUserRef_KeepsNameAndEmailAndReadsTheId(string userId, string expected)
    {
        // A UserId that is not a GUID is read as Guid.Empty; name and email are copied as they
        // are.
        var user = new SearchUserRef { Name = "Ben", Email = "b@x", UserId = userId }.ToUserRef()!;

        Assert.Equal(("Ben", "b@x", Guid.Parse(expected)), (user.Name, user.Email, user.UserId));
        // A null user ref maps to null.
        Assert.Null(((SearchUserRef?)null).ToUserRef());
    }

    [Fact]
    public void ToAggregatedFacetInfos_GroupsTypesByAreaWithSummedCounts()
    {
        // Builds one facet result for an area and a consolidated type with the given count.
        static EvvitorSearchComplexFacetResult<ConsolidatedTypeFacet> Facet(string area, string areaName, string key, string name, long count)
            => new() { Count = count, Value = new() { AreaKey = area, AreaName = areaName, ConsolidatedTypeKey = key, ConsolidatedTypeName = name } };
        List<EvvitorSearchComplexFacetResult<ConsolidatedTypeFacet>> source =
            [Facet("processes", "Processes", "task", "Task", 1), Facet("documents", "Documents", "document", "Document", 4), Facet("processes", "Processes", "process", "Process", 2)];

        // Passing true adds each type's count to its name and gives each area the sum of its
        // types' counts.
        var counted = source.ToAggregatedFacetInfos(true);
        var plain = source.ToAggregatedFacetInfos();

        // Areas come out ordered by name, and Processes sums to 1 + 2 = 3.
        Assert.Equal(["Documents 4", "Processes 3"], counted.Select(f => $"{f.Name} {f.Count}"));
        // Types are ordered by name, Process before Task, although the source lists Task first.
        Assert.Equal(["Process (2)", "Task (1)"], counted[1].ConsolidatedTypes.Select(t => t.Name));
        Assert.Equal(["process", "task"], counted[1].ConsolidatedTypes.Select(t => t.Key));
        Assert.Equal("processes", counted[1].FacetId);
        // Without counts the area Count stays null and the type names stay plain.
        Assert.Null(plain[1].Count);
        Assert.Equal(["Process", "Task"], plain[1].ConsolidatedTypes.Select(t => t.Name));
    }

    [Fact]
    public void ToUiElements_MapsHitsWithHighlightsViewerLinksAndVersionsNewestFirst()
    {
        var hit = new EvvitorSearchResult<ElementResult>
        {
            Document = new ElementResult
            {
                Name = "Invoicing",
                Description = "desc",
                AggregatedLinks = [new() { Property = "ViewerLinks", Title = "b" }, new() { Property = "other", Title = "a" }, new() { Property = "viewerLinks", Title = "a" }],
                VersionHistory = [new() { Version = "1.0" }, new() { Version = "2.0" }],
            },
        };
        // Highlights are joined with "..." in the order Name then Description, giving "x...y...z".
        hit.Highlights["Name"] = ["x", "y"];
        hit.Highlights["Description"] = ["z"];
        List<EvvitorSearchResult<ElementResult>> hits = [hit, new()];

        var elements = hits.ToUiElements();

        Assert.Equal(("Invoicing", "x...y...z"), (elements[0].Name, elements[0].DetailInfo));
        // Viewer links come out ordered by title.
        Assert.Equal(["a", "b"], elements[0].ViewerLinks.Select(l => l.Title));
        // The history gives 1.0 first, but the element lists 2.0 before 1.0.
        Assert.Equal(["2.0", "1.0"], elements[0].VersionHistory.Select(v => v.Version));
        // Without highlights, DetailInfo falls back to the description.
        Assert.Equal("desc", hit.Document.ToUiElement().DetailInfo);
        Assert.NotNull(hits[1].Document);
        // A null list maps to an empty one.
        Assert.Empty(((List<EvvitorSearchResult<ElementResult>>)null!).ToUiElements());
    }

    [Fact]
    public void Reducers_ReplaceTheirOwnSliceAndResetClearsAll()
    {
        var facet = new AggregatedFacetInfo { FacetId = "f" };
        var state = new SearchResultState();

        // Each reducer replaces only its own part of the state, so the later actions leave the
        // elements and the count of 7 in place.
        state = SearchResultReducers.OnSetElementsAction(state, new SetElementsAction([new() { Document = new() { Name = "A" } }], 7));
        state = SearchResultReducers.OnSetAllLoadedAssigneesAction(state, new SetAllLoadedAssigneesAction([Ben]));
        state = SearchResultReducers.OnSelectFacetAction(state, new SelectFacetAction(facet));
        state = SearchResultReducers.OnSetViewAction(state, new SetViewAction(App.Navigator.UI.Features.SearchResultFeature.Models.View.List));
        state = SearchResultReducers.OnSetUserInfoAction(state, new SetUserInfoAction(new() { CurrentStorage = new() { Id = "t" } }));

        Assert.Equal(("A", 7L), (state.Elements.Single().Document.Name, state.TotalResultCount));
        Assert.Same(Ben, state.AllLoadedAssignees.Single());
        Assert.Same(facet, state.SelectedFacet);
        Assert.Equal("t", state.StorageId);
        // Null user info clears StorageId.
        Assert.Null(SearchResultReducers.OnSetUserInfoAction(state, new SetUserInfoAction(null!)).StorageId);
        // Reset gives no elements, a count of 0 and the Grid view, even though List had been set.
        var reset = SearchResultReducers.ResetState(state, new ClearAllStatesAction());
        Assert.Equal((0, 0L, App.Navigator.UI.Features.SearchResultFeature.Models.View.Grid), (reset.Elements.Length, reset.TotalResultCount, reset.View));
    }
}
