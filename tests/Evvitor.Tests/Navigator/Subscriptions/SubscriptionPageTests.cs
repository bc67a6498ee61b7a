/*
 * Renders the subscriptions page and its element filter sheet with bUnit over a real Fluxor store,
 * the real services and two Refit clients, with every HTTP call going to the in-memory
 * FakeBackend. Context builds a fresh container for each test: it registers localization,
 * tooltips, the subscription and global features, the services and both clients, then initialises
 * the store and seeds a company and one culture before anything renders. FakeBackend records each
 * call as "METHOD path body", so the tests check what went over the wire. It can also hold
 * element-search answers behind a gate, so a test can make an answer arrive after later input.
 */
using System.Net;
using System.Text;
using Bunit;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.Models;
using System.Collections.ObjectModel;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Service.Search.Models.Search;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Subscriptions;

/// <summary>
/// The subscriptions page (SubscriptionComponent and its children) over the real Fluxor store, SubscriptionService and
/// Refit client; the subscription service's answers come from <see cref="FakeBackend"/>.
/// </summary>
public class SubscriptionPageTests
{
    /// <summary>
    /// These ids also appear in FakeBackend's answers and in the expected DELETE URL, so they must
    /// stay in step with each other.
    /// </summary>
    private const string Tenant = "3f9c2b71-5d0e-4a8b-9c64-1e7f2a9d4b30";
    private const string GroupId = "6ac92aca-00af-48f9-88dd-a1de9b74e7f0";
    private const string ElementId = "EC1B8CA1-F91E-4D4C-9FF4-9B7889463E85";

    /// <summary>
    /// xUnit creates a new class instance for each test, so the recorded requests and the gate
    /// start empty for every test.
    /// </summary>
    private readonly FakeBackend _backend = new();

    private static BunitContext Context(FakeBackend backend)
    {
        var context = new BunitContext();
        var services = context.Services;
        // Loose mode answers JS calls that have no setup with default values instead of failing
        // the render.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        services.AddLocalization();
        services.ConfigureToolTipComponents();
        // Only the listed types are scanned, so just the subscription and global features' state
        // and reducers enter the store.
        services.AddFluxor(o => o.ScanTypes(typeof(SubscriptionState), typeof(SubscriptionReducers), typeof(GlobalState), typeof(GlobalReducers)));
        services.AddScoped<IFeatureService, FeatureService>();
        services.AddScoped<IDateService, DateService>();
        services.AddScoped<INavigationService, NavigationService>();
        services.AddScoped<ISubscriptionService, SubscriptionService>();
        // Camel-case Newtonsoft settings make the request bodies use the casing the tests match
        // on, such as "ownerIds" and "titles".
        var refit = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        // Both clients share the one handler, so searches and subscription calls land in the same
        // Requests list.
        services.AddSingleton(_ => RestService.For<ISearchApi>(new HttpClient(backend) { BaseAddress = new("http://localhost") }, refit));
        services.AddSingleton(_ => RestService.For<ISubscriptionApi>(new HttpClient(backend) { BaseAddress = new("http://localhost") }, refit));
        // The store is initialised synchronously so the two seeding actions below reach their
        // reducers before the first render.
        services.GetRequiredService<IStore>().InitializeAsync().GetAwaiter().GetResult();
        var dispatcher = services.GetRequiredService<IDispatcher>();
        dispatcher.Dispatch(new SetCompanyAction(new CompanyDto("demo", "Demo")));
        var noTexts = new ReadOnlyDictionary<int, string>(new Dictionary<int, string>());
        // A single available culture whose text tables are all empty.
        dispatcher.Dispatch(new SetAvailableCulturesAction([new EvvitorCulture("t", 1033, noTexts, noTexts, noTexts, true, 1033, true)]));
        return context;
    }

    [Fact]
    public async Task Page_ListsTheGroupAndItsSubscription_AndRemovesIt()
    {
        // The context is disposed asynchronously because some registered services may only dispose
        // that way.
        await using var context = Context(_backend);
        var page = context.Render<SubscriptionComponent>(p => p.Add(x => x.CompanyId, "demo").Add(x => x.TenantId, Tenant));

        // Waits until the first load has answered and the fake element appears in the list.
        page.WaitForAssertion(() => Assert.Equal("Check customer credit", page.Find("[data-id=SubscriptionName]").TextContent.Trim()));
        Assert.Equal("Sales watch", page.Find("[data-id=GroupName]").TextContent);
        // The count shown comes from the group's subscriptionCount of 1 in FakeBackend's query
        // answer.
        Assert.Equal("(1)", page.Find("[data-id=GroupCount]").TextContent);
        Assert.Contains("Sales watch", page.Find("aside").TextContent);

        // A static group's subscriptions can be removed, after the confirmation.
        page.Find("[data-id=DeleteSubscriptionButton]").Click();
        // Of the buttons whose trimmed text is "Delete", the last is clicked and is taken to be
        // the confirmation's.
        page.FindAll("button").Last(b => b.TextContent.Trim() == "Delete").Click();

        // The DELETE URL carries company, tenant, group and element ids, and FakeBackend answers
        // it with true.
        page.WaitForAssertion(() => Assert.Contains($"DELETE /api/subscription/subscriptions?companyId=demo&tenantId={Tenant}&subscriptionGroupId={GroupId}&subscriptionId={ElementId}", _backend.Requests));
    }

    [Fact]
    public async Task AddGroupModal_RefusesABlankTitle_AndCreatesTheGroupWithEmptyOwnerLists()
    {
        await using var context = Context(_backend);
        var page = context.Render<SubscriptionComponent>(p => p.Add(x => x.CompanyId, "demo").Add(x => x.TenantId, Tenant));
        // Waits for a group name, which shows that the groups have loaded and the add-group
        // controls can be reached.
        page.WaitForAssertion(() => page.Find("[data-id=GroupName]"));

        page.Find("[data-id=ToggleAddGroupDropdown]").Click();
        page.Find("[data-id=AddStaticGroupButton]").Click();
        // A title made only of spaces counts as blank, so Save stays disabled.
        page.Find("input[data-id=language-en-US]").Input("   ");
        Assert.True(page.Find("[data-id=SaveButton]").HasAttribute("disabled"));

        page.Find("input[data-id=language-en-US]").Input("Audit");
        page.Find("[data-id=SaveButton]").Click();

        // The new group is posted with empty owner and user lists, the one en-US title and type 2,
        // the same type as the fake static group. FakeBackend answers with 201 and a Location
        // header.
        page.WaitForAssertion(() => Assert.Contains(_backend.Requests, r => r.StartsWith("POST /api/subscription/subscriptiongroups?")
            && r.Contains("\"ownerIds\":[]") && r.Contains("\"userIds\":[]") && r.Contains("\"titles\":{\"en-US\":\"Audit\"}") && r.Contains("\"type\":2")));
    }

    [Fact]
    public async Task FilterElementsSheet_DropsAnAnswerThatArrivesAfterTheSearchBoxWasCleared()
    {
        // The gate is set before the context is built, so every element search is held until the
        // test completes it.
        _backend.SearchGate = new();
        await using var context = Context(_backend);
        var sheet = context.Render<FilterElementsSheetComponent>(p => p.Add(x => x.FilterElementTypes, [new ConsolidatedType { Key = "task", TypeKey = "task", Name = "Task" }]));
        // The TextFilter instance is taken so its change callback can be invoked directly, without
        // typing into the markup.
        var text = sheet.FindComponent<TextFilter>().Instance;

        // The answer to "credit" arrives only after the search box was cleared.
        var typed = sheet.InvokeAsync(() => text.OnValueChanged.InvokeAsync("credit"));
        // Once the search is recorded, the first answer is known to be in flight.
        sheet.WaitForAssertion(() => Assert.Contains(_backend.Requests, r => r.StartsWith("POST /api/search/Elements")));
        await sheet.InvokeAsync(() => text.OnValueChanged.InvokeAsync(""));
        // Releases the held answer only after the empty search text has been handled.
        _backend.SearchGate.SetResult();
        await typed;

        // The released answer holds one task element, and none is shown because it arrived after
        // the box was cleared.
        Assert.Empty(sheet.FindAll("[data-id^=filterElement-]"));
    }

    /// <summary>Answers the subscription routes with one static group holding one element, and records every call.</summary>
    private sealed class FakeBackend : HttpMessageHandler
    {
        /// <summary>
        /// Guarded by a lock because handler calls may come in on different threads.
        /// </summary>
        public List<string> Requests { get; } = [];

        /// <summary>When set, an element search is answered only once it completes.</summary>
        public TaskCompletionSource? SearchGate { get; set; }

        /// <summary>
        /// Reads the body first so it is recorded with the call. The gated search branch returns
        /// before the routing switch.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content is null ? string.Empty : await request.Content.ReadAsStringAsync(cancellationToken);
            var path = request.RequestUri!.PathAndQuery;
            lock (Requests)
            {
                // Trimmed, so a call without a body ends at its path, with no trailing space.
                Requests.Add($"{request.Method} {path} {body}".Trim());
            }

            // Once the gate has completed, later searches pass straight through it. While it is
            // null, searches fall through to the switch and get 404.
            if (SearchGate is not null && request.RequestUri.AbsolutePath == "/api/search/Elements")
            {
                await SearchGate.Task;
                return Json($$$"""{"totalCount":1,"values":[{"document":{"containerId":"{{{ElementId}}}","name":"Check customer credit","type":"task"}}]}""");
            }

            var group = $$"""{"id":"{{GroupId}}","type":2,"isOwned":true,"titles":{"en-US":"Sales watch"},"subscriptionCount":1}""";
            // Routing uses method and AbsolutePath, so query strings never affect which answer is
            // chosen. Unknown routes get 404.
            var response = (request.Method.Method, request.RequestUri.AbsolutePath) switch
            {
                ("POST", "/api/subscription/subscriptiongroups/usersettings") => Json("""{"values":[]}"""),
                ("POST", "/api/subscription/subscriptiongroups/query") => Json($$"""{"totalCount":1,"values":[{{group}}]}"""),
                ("POST", "/api/subscription/subscriptions") => Json($$"""
                    {"totalCount":1,"values":[{"id":"{{ElementId}}","containerId":"{{ElementId}}","versionId":"{{ElementId}}","name":"Check customer credit",
                     "type":"task","author":{"name":"Ben Miller"},"responsible":{"name":"Anna Schmidt"} }],"participants":[],"elementTypes":[]}
                    """),
                ("DELETE", "/api/subscription/subscriptions") => Json("true"),
                ("POST", "/api/subscription/subscriptiongroups") => new HttpResponseMessage(HttpStatusCode.Created)
                    { Headers = { Location = new($"/api/subscription/subscriptiongroups/{Guid.NewGuid()}", UriKind.Relative) } },
                _ => new HttpResponseMessage(HttpStatusCode.NotFound),
            };
            response.RequestMessage = request;
            return response;
        }

        private static HttpResponseMessage Json(string json) => new(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
    }
}
