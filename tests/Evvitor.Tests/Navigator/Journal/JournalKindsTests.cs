using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ArchitectureElementJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.BasicJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ProcessJournal;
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
    private const string Related = """
        {"totalCount":1,"facets":{},"values":[{"document":{"VersionId":"e189ffbd-2d83-5050-ae1a-eb44562109d2","ContainerId":"229fe880-cd56-5b1f-ac91-d5b856e18ccd",
          "Name":"Complaint Manager","Type":"role","TypeName":"Role","Author":{"Name":"Ben Miller"},"Responsible":{"Name":"Anna Schmidt"}}}]}
        """;

    private static JournalElement Element(string type) => new()
    {
        VersionId = Guid.NewGuid(), ContainerId = Guid.NewGuid(), Type = type, Name = "Quality Management Handbook", ConsolidatedTypeName = "Document",
        HtmlDescription = "<p>How we manage quality.</p>", Scope = "All sites", Purpose = "Define the policy",
        Author = new() { Name = "Ben Miller" }, Responsible = new() { Name = "Anna Schmidt" },
        AggregatedRelations = [new() { VersionId = Guid.Parse("e189ffbd-2d83-5050-ae1a-eb44562109d2"), Relation = "responsibleRole", RelationName = "Responsible role", Name = "Complaint Manager" }],
        Chapters = [new() { Title = "1 Quality policy", Content = "<p>Our commitment.</p>" }],
    };

    [Theory]
    [InlineData(typeof(BasicJournalComponent), "document")]
    [InlineData(typeof(DocumentJournalComponent), "knowledgeStructureDocument")]
    [InlineData(typeof(ArchitectureElementJournalComponent), "itArchitecture")]
    public async Task AJournalKind_ShowsItsElementAndItsRelations(Type kind, string type)
    {
        await SetUp();
        var element = Element(type);

        var journal = Render(builder =>
        {
            builder.OpenComponent(0, kind);
            builder.AddComponentParameter(1, "Element", element);
            builder.AddComponentParameter(2, "CompanyId", "demo");
            builder.AddComponentParameter(3, "TenantId", "tenant");
            builder.CloseComponent();
        });

        journal.WaitForAssertion(() => Assert.Contains("Complaint Manager", journal.Markup));
        Assert.Contains("How we manage quality.", journal.Markup);
        Assert.Contains("Anna Schmidt", journal.Markup);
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

        var journal = Render<ProcessJournalComponent>(p => p.Add(c => c.Element, Element("mainProcess"))
            .Add(c => c.CompanyId, "demo").Add(c => c.TenantId, "tenant").Add(c => c.CurrentUser, new() { Id = "u1" }));

        // The flow lists the process's task under its title; the profile shows the responsible.
        journal.WaitForAssertion(() => Assert.Contains("Check the order", journal.Find("[data-id=FlowContainer]").TextContent));
        Assert.StartsWith("Flow", journal.Find("[data-id=FlowHeaderContainer]").TextContent.Trim());
        Assert.Contains("Quality Management Handbook", journal.Markup);
        Assert.Equal("Anna Schmidt", journal.Find("[data-id=user-name]").TextContent);
    }

    [Fact]
    public async Task ATrainingVideo_PlaysInTheVideoSitesEmbedPlayer()
    {
        await SetUp();
        var training = new JournalElement { VersionId = Guid.NewGuid(), Type = "training", Name = "De-escalation in Customer Talks",
            AggregatedLinks = [new() { Property = "viewerLinks", Url = "https://www.youtube.com/watch?v=Dm0Tr41n1ng" }] };

        var trainings = Render<TrainingsComponent>(p => p.Add(c => c.Trainings, [training]));
        trainings.Find("[data-id=card-footer]").Click();

        Assert.Equal("https://www.youtube.com/embed/Dm0Tr41n1ng", trainings.Find("iframe").GetAttribute("src"));
    }

    private async Task SetUp(string answer = Related)
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        // The graphic widget is the graphics job's; it stands aside here.
        ComponentFactories.AddStub<Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget.GraphicComponent>();
        var handler = new StubHandler(_ => StubHandler.Json(answer));
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        Services.AddSingleton(RestService.For<ISearchApi>(new HttpClient(handler) { BaseAddress = new("http://host/") }, settings));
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
        Services.AddSingleton<ISearchService>(new SearchService(StubHandler.Register(_ => StubHandler.Json(answer)).Services.GetRequiredService<ISearchClient>()));
        Services.AddSingleton(RestService.For<ILiveDataApi>(new HttpClient(handler) { BaseAddress = new("http://host/") }, settings));
        Services.AddScoped<ILocalStorageServiceForSpecificRange, LocalStorageServiceForSpecificRange>();
        Services.AddScoped<ILiveDataService, LiveDataService>();
        Services.AddSingleton(new OrchestrationGraphicHttpClientFactory(new HttpClient(handler)));
        // Instances, so the container doesn't dispose these async-only disposables synchronously.
        Services.AddSingleton<Evvitor.Base.Components.ToolTip.Services.IJSService>(new Evvitor.Base.Components.ToolTip.Services.JSService(JSInterop.JSRuntime));
        Services.AddSingleton<Evvitor.Base.Components.ToolTip.Services.IPopperService>(new Evvitor.Base.Components.ToolTip.Services.PopperService(JSInterop.JSRuntime));
        AddAuthorization();
        await Services.GetRequiredService<IStore>().InitializeAsync();
    }
}
