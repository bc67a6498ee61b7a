/*
 * Renders the process journey page with its real services over a single StubHandler that chooses
 * its answer per request. GET requests receive the view configuration, POST bodies with a size of
 * 1 receive the parent process, and every other request receives the two tasks. Context registers
 * both the typed search client and a Refit ISearchApi over that handler, registers Fluxor, and
 * copies each dispatched action into the caller's list. The first test waits for the groups,
 * checks which task's cells hold which relation, and clicks a task header to find the
 * OpenDetailModalAction. The second test uses a shared fixture to see placeholders before any
 * configuration exists.
 */
using System.Text.RegularExpressions;
using Bunit;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ProcessJourney.Components;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Base.Components.ViewConfiguration.Extensions;
using Evvitor.Service.Search.Client;
using Evvitor.Tests.Search;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Journey;

/// <summary>
/// The process journey page as the journal embeds it: the real JourneyComponent, JourneyService and search
/// clients over a stub handler that answers like the backend stand-in's seed.
/// </summary>
public class JourneyComponentTests
{
    /// <summary>
    /// The process id is passed as ElementId and returned as the parent's VersionId.
    /// </summary>
    private static readonly Guid ProcessId = Guid.Parse("B3C12F40-667F-551F-92EA-2121CF868DE0");

    /// <summary>
    /// Builds one task hit with a fresh ContainerId, the given VersionId and the raw relation JSON
    /// inserted into its relation array.
    /// </summary>
    private static string Task(string name, string versionId, string relations) =>
        $$$"""{"Document":{"Name":"{{{name}}}","Type":"task","TypeName":"Task","ContainerId":"{{{Guid.NewGuid()}}}","VersionId":"{{{versionId}}}","AggregatedRelations":[{{{relations}}}]}}""";

    /// <summary>
    /// Relation JSON with fresh ids; IsAggregated is false.
    /// </summary>
    private static string Relation(string name, string type, string relation) =>
        $$$"""{"ContainerId":"{{{Guid.NewGuid()}}}","VersionId":"{{{Guid.NewGuid()}}}","Name":"{{{name}}}","Type":"{{{type}}}","TypeName":"{{{type}}}","Relation":"{{{relation}}}","IsAggregated":false}""";

    /// <summary>
    /// A view group with one related property; the property name is the relation name that puts a
    /// task's relation into this group.
    /// </summary>
    private static string Group(string name, string property) =>
        $$$"""{"Name":"{{{name}}}","DisplayName":"{{{name}}}","Properties":[{"Name":"{{{property}}}","DisplayName":"{{{property}}}","IsRelated":true,"Order":0}]}""";

    /// <summary>The page's services as Program.cs registers them, over the stub; dispatched actions go to <paramref name="dispatched"/>.</summary>
    private static BunitContext Context(List<object> dispatched)
    {
        // Log incident has only a responsibleRole relation and Resolve incident only a hasOutput
        // relation, so each group should fill for one task only.
        var tasks = $$$"""{"TotalCount":2,"Values":[{{{Task("Log incident", "1A000000-0000-0000-0000-000000000001", Relation("Service Desk Agent", "role", "responsibleRole"))}}},{{{Task("Resolve incident", "1A000000-0000-0000-0000-000000000002", Relation("Resolution note", "inOut", "hasOutput"))}}}]}""";
        var parent = $$$"""{"TotalCount":1,"Values":[{"Document":{"Name":"Incident Management","Type":"mainProcess","VersionId":"{{{ProcessId}}}"}}]}""";
        // The configuration has three groups, but no task has a kpis relation; the test expects
        // only roles and inputsOutputs to be shown.
        var view = $$$"""{"Type":"mainProcess","Categories":[{"Name":"processJourney","Groups":[{{{Group("roles", "responsibleRole")}}},{{{Group("inputsOutputs", "hasOutput")}}},{{{Group("kpis", "kpis")}}}]}]}""";
        var handler = new StubHandler(request =>
        {
            // A GET carries no content, so its body is read as empty.
            var body = request.Content?.ReadAsStringAsync().Result ?? string.Empty;
            // The pattern requires "size":1 to be followed by a comma or brace, so a size such as
            // 12 falls through to the task list; IgnoreCase also accepts "Size".
            return request.Method == HttpMethod.Get ? StubHandler.Json(view)
                : Regex.IsMatch(body, "\"size\":1[,}]", RegexOptions.IgnoreCase) ? StubHandler.Json(parent)
                : StubHandler.Json(tasks);
        });
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));

        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddLocalization().ConfigureToolTipComponents().ConfigureProcessJourneyComponents();
        // Every ILogger<T> resolves to a NullLogger, and the handler instance is registered next
        // to the search client that is given StubHandler and its base URL.
        context.Services.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>)).AddSingleton(handler).AddTransientSearchClient<StubHandler>(StubHandler.BaseUrl);
        context.Services.AddViewConfigurationFallback("ViewManagerFallback");
        context.Services.AddSingleton(RestService.For<ISearchApi>(new HttpClient(handler) { BaseAddress = new("http://host/") }, settings));
        context.Services.AddScoped<IJourneyService, JourneyService>().AddScoped<IElementDictionarySearch, ElementDictionarySearch>().AddScoped<IDetailsService, DetailsService>();
        context.Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>().AddScoped<INavigationService, NavigationService>();
        context.Services.AddFluxor(o => o.ScanAssemblies(typeof(JourneyComponent).Assembly));
        // The handler is attached after the container is built; it collects every action the page
        // dispatches, in order.
        context.Services.GetRequiredService<IDispatcher>().ActionDispatched += (_, e) => dispatched.Add(e.Action);
        return context;
    }

    [Fact]
    public async Task ShowsTheTasksInTheGroupsOfTheViewConfigurationAndATaskOpensTheDetailModal()
    {
        var dispatched = new List<object>();
        await using var context = Context(dispatched);
        var cut = context.Render<JourneyComponent>(p => p
            .Add(c => c.CompanyId, "demo").Add(c => c.TenantId, "3f9c2b71-5d0e-4a8b-9c64-1e7f2a9d4b30")
            .Add(c => c.ElementId, ProcessId).Add(c => c.RenderAsComponent, true));

        // The groups appear in configuration order, roles before inputsOutputs; the 5 s wait
        // covers the asynchronous loads.
        cut.WaitForAssertion(() => Assert.Equal(["showHideGroup-roles", "showHideGroup-inputsOutputs"],
            cut.FindAll("[data-id^='showHideGroup-']").Select(e => e.GetAttribute("data-id"))), TimeSpan.FromSeconds(5));
        // Each task's column holds its own relations: the role under the first, the output under the second.
        var columns = cut.FindAll("[data-id='divGroup-roles'], [data-id='divGroup-inputsOutputs']").Select(e => e.ParentElement!.TextContent).ToList();
        // In document order the cells are the two tasks' roles cells, then their inputs/outputs
        // cells. The agent appears only in the first task's roles cell, and the note only in the
        // second task's inputs/outputs cell.
        Assert.Equal([true, false, false, true], [columns[0].Contains("Service Desk Agent"), columns[1].Contains("Service Desk Agent"),
            columns[2].Contains("Resolution note"), columns[3].Contains("Resolution note")]);

        // Header index 1 belongs to the second task, Resolve incident, whose VersionId the action
        // must carry.
        cut.FindComponents<Evvitor.Base.Components.ProcessJourney.Components.Header.JourneyHeaderComponent>()[1]
            .Find("button").Click();

        // Exactly one OpenDetailModalAction may be dispatched by the click.
        var open = Assert.Single(dispatched.OfType<OpenDetailModalAction>());
        Assert.Equal(Guid.Parse("1A000000-0000-0000-0000-000000000002"), open.ElementId);
    }

    [Fact]
    public async Task ShowsPlaceholdersWhileTheViewConfigurationIsNotLoaded()
    {
        // The page renders ProcessJourneyComponent before its view configuration has arrived.
        await using var context = Evvitor.Tests.BaseComponents.JourneyFixtures.Context();

        // No parameters are given, so the component has no configuration to render from.
        var cut = context.Render<ProcessJourneyComponent>();

        // The animate-pulse elements are the loading placeholders.
        Assert.NotEmpty(cut.FindAll(".animate-pulse"));
    }
}
