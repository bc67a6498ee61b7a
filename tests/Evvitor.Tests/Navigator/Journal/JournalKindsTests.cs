/*
 * These tests render each journal kind and its widgets inside this bUnit context over the real
 * services and Fluxor store. Refit search and live data APIs run on stub HTTP that answers every
 * request with one JSON body. SetUp must be awaited before any render: it registers every service
 * and then initializes the store. GateHandler can hold back chosen requests. With it, a test lets
 * an answer for an earlier element arrive after the journal has moved on, and checks that the
 * answer is not shown.
 */
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ArchitectureElementJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.BasicJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ProcessJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Modals.ReleaseHistoryModal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.RelationsWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.TrainingsWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Client;
using Evvitor.Tests.Search;
using Fluxor;
using Ljbc1994.Blazor.IntersectionObserver;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Journal;

/// <summary>
/// The basic, document, architecture element and process journals rendered with their widgets over the real JournalService and Refit search API
/// (stub HTTP answering every search with the element's related documents).
/// </summary>
public class JournalKindsTests : BunitContext
{
    /// <summary>
    /// The top-level keys are camelCase to match the camel-case serializer SetUp gives Refit.
    /// </summary>
    private const string Related = """
        {"totalCount":1,"facets":{},"values":[{"document":{"VersionId":"e189ffbd-2d83-5050-ae1a-eb44562109d2","ContainerId":"229fe880-cd56-5b1f-ac91-d5b856e18ccd",
          "Name":"Complaint Manager","Type":"role","TypeName":"Role","Author":{"Name":"Ben Miller"},"Responsible":{"Name":"Anna Schmidt"}}}]}
        """;

    /// <summary>
    /// Each call gets fresh ids. The only relation is the responsible role the journal tests look
    /// for, and the single chapter is what the document kind shows.
    /// </summary>
    private static JournalElement Element(string type) => new()
    {
        VersionId = Guid.NewGuid(), ContainerId = Guid.NewGuid(), Type = type, Name = "Quality Management Handbook", ConsolidatedTypeName = "Document",
        HtmlDescription = "<p>How we manage quality.</p>", Scope = "All sites", Purpose = "Define the policy",
        Author = new() { Name = "Ben Miller" }, Responsible = new() { Name = "Anna Schmidt" },
        AggregatedRelations = [new() { VersionId = Guid.Parse("e189ffbd-2d83-5050-ae1a-eb44562109d2"), Relation = "responsibleRole", RelationName = "Responsible role", Name = "Complaint Manager" }],
        Chapters = [new() { Title = "1 Quality policy", Content = "<p>Our commitment.</p>" }],
    };

    /// <summary>
    /// Each case pairs a journal component with an element type it is expected to render.
    /// </summary>
    [Theory]
    [InlineData(typeof(BasicJournalComponent), "document")]
    [InlineData(typeof(DocumentJournalComponent), "knowledgeStructureDocument")]
    [InlineData(typeof(ArchitectureElementJournalComponent), "itArchitecture")]
    public async Task AJournalKind_ShowsItsElementAndItsRelations(Type kind, string type)
    {
        await SetUp();
        var element = Element(type);

        // The component type is only known at run time, so it is built through a render tree with
        // sequence numbers 0 to 3.
        var journal = Render(builder =>
        {
            builder.OpenComponent(0, kind);
            builder.AddComponentParameter(1, "Element", element);
            builder.AddComponentParameter(2, "CompanyId", "demo");
            builder.AddComponentParameter(3, "TenantId", "tenant");
            builder.CloseComponent();
        });

        // Relations come from the stubbed search, so the test waits for them before checking the
        // rest of the markup.
        journal.WaitForAssertion(() => Assert.Contains("Complaint Manager", journal.Markup));
        Assert.Contains("How we manage quality.", journal.Markup);
        Assert.Contains("Anna Schmidt", journal.Markup);
        // Only the knowledge structure document kind is checked for chapters and scope.
        if (type == "knowledgeStructureDocument")
        {
            Assert.Contains("1 Quality policy", journal.Markup);
            Assert.Contains("All sites", journal.Markup);
        }
    }

    [Fact]
    public async Task TheProcessJournal_ShowsTheProcessItsProfileAndItsFlow()
    {
        // Every search answers with one task of the process; the live data search too.
        await SetUp(Related.Replace("Complaint Manager", "Check the order").Replace("\"role\",\"TypeName\":\"Role\"", "\"task\",\"TypeName\":\"Task\""));

        // The process journal also takes the current user, here with only an id.
        var journal = Render<ProcessJournalComponent>(p => p.Add(c => c.Element, Element("mainProcess"))
            .Add(c => c.CompanyId, "demo").Add(c => c.TenantId, "tenant").Add(c => c.CurrentUser, new() { Id = "u1" }));

        // The flow lists the process's task under its title; the profile shows the responsible.
        journal.WaitForAssertion(() => Assert.Contains("Check the order", journal.Find("[data-id=FlowContainer]").TextContent));
        // The flow section's header text begins with its title.
        Assert.StartsWith("Flow", journal.Find("[data-id=FlowHeaderContainer]").TextContent.Trim());
        Assert.Contains("Quality Management Handbook", journal.Markup);
        // The profile shows the element's responsible person in its user-name field.
        Assert.Equal("Anna Schmidt", journal.Find("[data-id=user-name]").TextContent);
    }

    [Fact]
    public async Task ATrainingVideo_PlaysInTheVideoSitesEmbedPlayer()
    {
        await SetUp();
        var training = new JournalElement { VersionId = Guid.NewGuid(), Type = "training", Name = "De-escalation in Customer Talks",
            AggregatedLinks = [new() { Property = "viewerLinks", Url = "https://www.youtube.com/watch?v=Dm0Tr41n1ng" }] };

        var trainings = Render<TrainingsComponent>(p => p.Add(c => c.Trainings, [training]));
        // Clicking the card footer opens the player.
        trainings.Find("[data-id=card-footer]").Click();

        // The watch URL's v value becomes the last path segment of the site's embed URL.
        Assert.Equal("https://www.youtube.com/embed/Dm0Tr41n1ng", trainings.Find("iframe").GetAttribute("src"));
    }

    [Fact]
    public async Task ALateAnswerForThePreviousElement_DoesNotShowUnderTheNextOne()
    {
        // The first element's trainings answer is held back until the journal has moved on to the next element.
        var held = new TaskCompletionSource<string>();
        // This id marks the first element's training relation, so the gate can tell its request
        // apart by the body.
        var training = Guid.NewGuid();
        // Case is ignored because the body may not spell the Guid in the case ToString gives.
        await SetUp(handler: new GateHandler(body => body.Contains(training.ToString(), StringComparison.OrdinalIgnoreCase)
            ? held.Task
            : Task.FromResult(Related)));
        // with copies the element and replaces only its relations, so the first element asks for
        // trainings.
        var first = Element("document") with { AggregatedRelations = [new() { VersionId = training, Relation = "trainings", Name = "Complaint Handling Basics" }] };
        var next = Element("role") with { Name = "Quality Assurance" };

        var journal = Render<BasicJournalComponent>(p => p.Add(c => c.Element, first).Add(c => c.CompanyId, "demo").Add(c => c.TenantId, "tenant"));
        // Re-rendering with the next element starts its load while the first element's request is
        // still held.
        journal.Render(p => p.Add(c => c.Element, next));
        // The next element's load runs to its end (its relation totals are taken last) before the held answer comes.
        journal.WaitForAssertion(() => Assert.Equal(1, journal.FindComponent<RelationsComponent>().Instance.InitialResourcesTotalCount));
        // The held answer names the first element's training, so its text in the markup would show
        // that a stale answer was applied.
        held.SetResult(Related.Replace("Complaint Manager", "Complaint Handling Basics").Replace("\"role\",\"TypeName\":\"Role\"", "\"training\",\"TypeName\":\"Training\""));
        // A short delay gives the released answer time to be processed before the markup is
        // checked.
        await Task.Delay(300);

        Assert.Contains("Quality Assurance", journal.Markup);
        Assert.DoesNotContain("Complaint Handling Basics", journal.Markup);
    }

    [Fact]
    public async Task ShowMore_ExpandsTheAuthorsAndTheOrganizationsAfterAnUnchangedReRender()
    {
        await SetUp();
        // One main author plus four secondary ones give five names once expanded.
        var authors = Render<AuthorsComponent>(p => p.Add(c => c.Author, new() { Name = "Ben Miller", UserId = Guid.NewGuid() })
            .Add(c => c.SecondaryAuthors, new[] { "Anna", "Carla", "Dana", "Eric" }.Select(n => new User { Name = n, UserId = Guid.NewGuid() }).ToList()));
        // Four local organizations, with Vienna last, are checked after expanding.
        var organizations = Render<AccountableOrganizationsComponent>(p => p.Add(c => c.GlobalOrganizationName, "Demo Industries")
            .Add(c => c.LocalOrganizationNames, ["Berlin", "Lyon", "Milan", "Vienna"]));

        // The profile re-renders them with the same values while the journal loads, then the user clicks show more.
        authors.Render();
        // Both components re-render with unchanged parameters before the clicks, as they would
        // while the journal loads.
        organizations.Render();
        authors.Find("button").Click();
        organizations.Find("button").Click();

        // After show more, all five authors are listed.
        Assert.Equal(5, authors.FindAll("[data-id=user-name]").Count);
        Assert.Contains("Vienna", organizations.Markup);
    }

    [Fact]
    public async Task TheReleaseHistoryButton_OpensTheVersionsAfterAnUnchangedReRender()
    {
        // The only answer is one version, for any search the history makes.
        await SetUp("""{"totalCount":1,"values":[{"document":{"Name":"Quality Management Handbook","Version":"1.0","TypeOfChange":[],"Author":{"Name":"Ben Miller"},"Responsible":{"Name":"Anna Schmidt"}}}]}""");
        var element = Element("knowledgeStructureDocument");
        // The element's version history holds one entry, so the component has a history to offer.
        element.VersionHistory = [Element("knowledgeStructureDocument")];

        // The component takes its element, company and tenant as named cascading values, not as
        // parameters.
        var history = Render<ReleaseHistoryComponent>(p => p.AddCascadingValue("Element", (IBasicJournalElement)element)
            .AddCascadingValue("CompanyId", "demo").AddCascadingValue("TenantId", "tenant"));
        // An unchanged re-render comes before the click, as in the show-more test.
        history.Render();
        history.Find("[data-id=releasehistory-button]").Click();

        // The click must open a dialog after that re-render.
        Assert.NotEmpty(history.FindAll("[role=dialog]"));
    }

    private sealed class GateHandler(Func<string, Task<string>> answer) : HttpMessageHandler
    {
        /// <summary>
        /// Each request is answered with the JSON the function returns for its body, or for an
        /// empty string when it has no content.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => StubHandler.Json(await answer(request.Content is null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
    }

    private async Task SetUp(string answer = Related, HttpMessageHandler? handler = null)
    {
        // Loose mode lets the components' JS calls that have no setup return defaults.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // The graphic widget is the graphics job's; it stands aside here.
        ComponentFactories.AddStub<Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget.GraphicComponent>();
        // Without a gate, every request gets the same answer.
        handler ??= new StubHandler(_ => StubHandler.Json(answer));
        // Refit uses Newtonsoft with camelCase names for requests and responses.
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        // The search API and the live data API share one handler, so a gate sees both.
        Services.AddSingleton(RestService.For<ISearchApi>(new HttpClient(handler) { BaseAddress = new("http://host/") }, settings));
        // Only the global, journal and detail modal features are scanned into the store.
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(JournalState), typeof(JournalReducers), typeof(DetailModalState), typeof(DetailModalReducers)));
        Services.AddLocalization();
        Services.AddBlazoredLocalStorage();
        Services.AddIntersectionObserver();
        Services.AddScoped<IJournalService, JournalService>();
        Services.AddScoped<IGraphicService, GraphicService>();
        Services.AddScoped<IDateService, DateService>();
        Services.AddScoped<IFeatureService, FeatureService>();
        Services.AddScoped<IFavoriteService, FavoriteService>();
        Services.AddScoped<INavigationService, NavigationService>();
        // The search service sits on its own stub that always gives the plain answer, so its
        // requests never pass through a gate.
        Services.AddSingleton<ISearchService>(new SearchService(StubHandler.Register(_ => StubHandler.Json(answer)).Services.GetRequiredService<ISearchClient>()));
        Services.AddSingleton(RestService.For<ILiveDataApi>(new HttpClient(handler) { BaseAddress = new("http://host/") }, settings));
        Services.AddScoped<ILocalStorageServiceForSpecificRange, LocalStorageServiceForSpecificRange>();
        Services.AddScoped<ILiveDataService, LiveDataService>();
        // The graphic client factory gets the same handler as the Refit APIs.
        Services.AddSingleton(new OrchestrationGraphicHttpClientFactory(new HttpClient(handler)));
        // Instances, so the container doesn't dispose these async-only disposables synchronously.
        Services.AddSingleton<Evvitor.Base.Components.ToolTip.Services.IJSService>(new Evvitor.Base.Components.ToolTip.Services.JSService(JSInterop.JSRuntime));
        Services.AddSingleton<Evvitor.Base.Components.ToolTip.Services.IPopperService>(new Evvitor.Base.Components.ToolTip.Services.PopperService(JSInterop.JSRuntime));
        // This sets up bUnit's test authorization.
        AddAuthorization();
        // The store is initialized last, after every registration, and must finish before any
        // component is rendered.
        await Services.GetRequiredService<IStore>().InitializeAsync();
    }
}
