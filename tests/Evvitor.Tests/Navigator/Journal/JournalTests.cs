/*
 * Tests the journal's loading through JournalService and the static rules on JournalElement.
 * Create builds the service over a Refit ISearchApi whose StubHandler answers every request with
 * one fixed JSON string. It also hands back the handler, so a test can count the recorded requests
 * and search their bodies. Each test builds its own stub, so the tests share no state.
 */
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Tests.Search;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Journal;

/// <summary>
/// The journal's loads through JournalService over the Navigator's Refit search API (stub HTTP), and the rules the
/// journal kinds build on: chapter trees, content order, element ids.
/// </summary>
public class JournalTests
{
    /// <summary>
    /// Fixed VersionId of the element under test; the content answer also embeds it in upper case
    /// to show that matching on it ignores case.
    /// </summary>
    private static readonly Guid Process = Guid.Parse("f4249ca3-38ef-57a2-a134-3c8270341e3f");

    private static (JournalService Service, StubHandler Handler) Create(string json)
    {
        // The stub ignores the request, so every call gets the same answer whatever it asks for.
        var handler = new StubHandler(_ => StubHandler.Json(json));
        // Newtonsoft matches property names case-insensitively when reading, so the answers' mixed
        // "values"/"Name" casing still binds.
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        // The base address only gives Refit an absolute URI to build on; the handler intercepts
        // every request before any network access.
        return (new JournalService(RestService.For<ISearchApi>(new HttpClient(handler) { BaseAddress = new("http://host/") }, settings)), handler);
    }

    /// <summary>
    /// A fresh ContainerId per relation leaves only the relation name and its VersionId to matter.
    /// </summary>
    private static JournalElementRelation Relation(string relation, Guid versionId) => new() { Relation = relation, VersionId = versionId, ContainerId = Guid.NewGuid() };

    [Fact]
    public async Task Trainings_OfTheElementAndItsTasksAreLoadedOnceAndSortedByName()
    {
        // The stub lists "De-escalation" before "Basics", so the ordered assertion shows that the
        // service sorts by name rather than keeping the server's order.
        var (service, handler) = Create("""{"totalCount":2,"values":[{"document":{"Name":"De-escalation","Type":"training"}},{"document":{"Name":"Basics","Type":"training"}}]}""");
        Guid basics = Guid.NewGuid(), deescalation = Guid.NewGuid();
        var element = new JournalElement { VersionId = Process, AggregatedRelations = [Relation("trainings", basics), Relation("responsibleRole", Guid.NewGuid())] };
        // The task adds a learningUnits relation and repeats the element's "basics" training, so
        // both relation kinds and both sources feed the query.
        var task = new JournalElement { VersionId = Guid.NewGuid(), AggregatedRelations = [Relation("learningUnits", deescalation), Relation("trainings", basics)] };

        var trainings = await service.GetTrainingsAsync("tenant", "demo", element, [task]);

        Assert.Equal(["Basics", "De-escalation"], trainings.Select(t => t.Name));
        // A single recorded request means the element and its tasks are looked up together in one
        // search.
        var body = Assert.Single(handler.Requests).Body;
        Assert.Contains(basics.ToString(), body);
        Assert.Contains(deescalation.ToString(), body);
        // An element without relations, answered by an empty object, yields an empty list rather
        // than an error.
        Assert.Empty(await Create("{}").Service.GetTrainingsAsync("tenant", "demo", new JournalElement { VersionId = Process }));
    }

    [Fact]
    public async Task ProcessContent_IsOrderedByItsSortingInTheProcess()
    {
        // Triple-dollar raw string: single braces stay literal JSON and only {{{ }}} interpolates.
        var (service, handler) = Create($$$"""
            {"values":[{"document":{"Name":"Resolve","Type":"task","ContainingElements":[{"VersionId":"{{{Process}}}","Sorting":1}]}},
                       {"document":{"Name":"Unsorted","Type":"task"}},
                       {"document":{"Name":"Receive","Type":"task","ContainingElements":[{"VersionId":"{{{Process.ToString().ToUpperInvariant()}}}","Sorting":0}]}}]}
            """);

        var content = await service.GetContentAsync("tenant", "demo", new JournalElement { VersionId = Process, ContainerId = Guid.NewGuid() }, ["task"]);

        // Receive (Sorting 0) comes before Resolve (Sorting 1), and Unsorted, which has no
        // ContainingElements entry, goes last.
        Assert.Equal(["Receive", "Resolve", "Unsorted"], content.Select(c => c.Name));
        Assert.Contains("ContainingElements/any", Assert.Single(handler.Requests).Body);
    }

    [Fact]
    public void DocumentChapters_FormATreeUnderTheirParents()
    {
        // The GUIDs stand for the owning document and three chapters.
        Guid document = Guid.NewGuid(), policy = Guid.NewGuid(), complaints = Guid.NewGuid(), escalation = Guid.NewGuid();
        // RootPath lists a chapter's ancestors from the document downwards; the last entry is
        // taken as its parent.
        ElementResult Chapter(string name, Guid versionId, params Guid[] path)
            => new() { Name = name, VersionId = versionId, RootPath = [.. path.Select(p => new RootPathElement { VersionId = p })] };

        // Policy and Complaints sit directly under the document; Escalation's path runs through
        // Complaints, so it nests there.
        var chapters = JournalElement.GetChapters([Chapter("1 Policy", policy, document), Chapter("2 Complaints", complaints, document), Chapter("2.1 Escalation", escalation, document, complaints)]);

        Assert.Equal(["1 Policy", "2 Complaints"], chapters.Select(c => c.Title));
        Assert.Equal("2.1 Escalation", Assert.Single(chapters[1].Chapters).Title);
        // Top-level chapters get an empty ParentId, not the document's id.
        Assert.All(chapters, c => Assert.Equal(Guid.Empty, c.ParentId));
        // One chapter with an empty root path, "Loose", makes the whole result empty, so even
        // Policy is dropped.
        Assert.Empty(JournalElement.GetChapters([Chapter("1 Policy", policy, document), Chapter("Loose", Guid.NewGuid())]));
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public void ElementId_IsTheVersionIdElseTheContainerId_AlsoForTheDetailModal(bool hasVersion, bool expectVersion)
    {
        // Guid.Empty stands for "no version", which makes GetElementId fall back to the container.
        Guid container = Guid.NewGuid(), version = hasVersion ? Guid.NewGuid() : Guid.Empty;
        var element = new JournalElement { ContainerId = container, VersionId = version, Name = "Form" };

        Assert.Equal(expectVersion ? version : container, element.GetElementId());
        // The detail modal element must carry the same id that GetElementId picks.
        Assert.Equal(element.GetElementId(), ((IHasFullInformation)element).ToDetailElement().ElementId);
    }
}
