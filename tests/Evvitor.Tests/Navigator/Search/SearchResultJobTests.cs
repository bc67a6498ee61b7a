/*
 * Drives the search job in bUnit, with the test class itself as the context. The constructor
 * registers a Refit ISearchApi over a StubHandler that always returns Answer. It limits Fluxor to
 * the global and search-result states, reducers and effects. It also stubs the filter bar, cards
 * and paging so that their markup prints the parameters they receive. The first test sets up user,
 * company, facets, an optional facet selection and the search term through the dispatcher before
 * rendering SearchResultComponent. It then checks the markup and the last request body. The
 * date-filter test switches culture around one render, and the top-bar test builds its own context
 * that reuses the same stub handler.
 */
using Bunit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Components;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Features.TopBarFeature.Components;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Service.Profile.Client;
using Evvitor.Tests.Profile;
using Blazored.LocalStorage;
using Evvitor.Base.Components.ToolTip;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.Tests.Search;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Search;

/// <summary>
/// The search job through SearchResultComponent, its Fluxor store and effects and the real Refit
/// ISearchApi over a stub handler; the filter bar, cards and paging are stubbed to show what they get.
/// </summary>
public class SearchResultJobTests : BunitContext
{
    /// <summary>
    /// Two hits and two consolidated-type facets whose values are JSON strings; both facets belong
    /// to the "processes" area, with counts 2 and 1.
    /// </summary>
    private const string Answer = """
        {"totalCount":2,
         "facets":{"consolidatedTypeFacet":[{"count":2,"value":"{\"AreaKey\":\"processes\",\"AreaName\":\"Processes\",\"ConsolidatedTypeKey\":\"process\",\"ConsolidatedTypeName\":\"Process\"}"},
                                            {"count":1,"value":"{\"AreaKey\":\"processes\",\"AreaName\":\"Processes\",\"ConsolidatedTypeKey\":\"task\",\"ConsolidatedTypeName\":\"Task\"}"}]},
         "values":[{"document":{"name":"Order Processing"}},{"document":{"name":"Procure to Pay"}}]}
        """;

    /// <summary>
    /// One handler records every request from both the constructor's client and the top-bar test's
    /// client.
    /// </summary>
    private readonly StubHandler _search = new(_ => StubHandler.Json(Answer));

    public SearchResultJobTests()
    {
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        var http = new HttpClient(_search) { BaseAddress = new("http://host/") };
        Services.AddSingleton(RestService.For<ISearchApi>(http, settings));
        // Only the listed state, reducer and effect types are scanned, so SearchResultEffects is
        // the only effect class that runs.
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers), typeof(SearchResultState), typeof(SearchResultReducers), typeof(SearchResultEffects)));
        Services.AddLocalization();
        Services.AddScoped<IDateService, DateService>();
        Services.AddScoped<IFeatureService, FeatureService>();
        Services.AddScoped<INavigationService, NavigationService>();
        JSInterop.Mode = JSRuntimeMode.Loose;
        // Prints each facet as "name count: types", joined with ";"; the facet assertion below
        // reads this text.
        ComponentFactories.AddStub<FilterBarComponent>(p => string.Join(";", p.Get(x => x.Facets).Select(f => $"{f.Value.Name} {f.Count}: {string.Join(",", f.Value.ConsolidatedTypes.Select(t => t.Name))}")));
        // Each card prints its element name in a p.card, so the test can list the rendered hits in
        // order.
        ComponentFactories.AddStub<Card>(p => $"<p class=\"card\">{p.Get(x => x.Element).Name}</p>");
        // Paging prints the element count it receives, which should be the answer's totalCount.
        ComponentFactories.AddStub<PagingComponent>(p => $"<p class=\"count\">{p.Get(x => x.ElementCount)}</p>");
    }

    [Theory]
    [InlineData(false, "(VersionId ne '00000000-0000-0000-0000-000000000000')")]
    // A facet chosen in the top bar narrows by the elements' area, as the top bar's suggestions do.
    [InlineData(true, "(VersionId ne '00000000-0000-0000-0000-000000000000') and ((ConsolidatedType/Area eq 'processes'))")]
    public async Task SearchTerm_ListsTheFoundElementsWithTheirTypeCounts(bool facetSelected, string filter)
    {
        var store = Services.GetRequiredService<IStore>();
        // bUnit renders no store initializer, so the store is initialized here before any action
        // is dispatched.
        await store.InitializeAsync();
        var dispatcher = Services.GetRequiredService<IDispatcher>();
        var storage = new StorageDto { Id = "t" };
        var facet = new AggregatedFacetInfo { FacetId = "processes", Name = "Processes" };
        // The storage id "t" matches the TenantId passed to the component.
        dispatcher.Dispatch(new SetUserInfoAction(new UserDto { IsAuthenticated = true, CurrentStorage = storage, Storages = [storage] }));
        dispatcher.Dispatch(new SetCompanyAction(new CompanyDto("demo", "Demo")));
        dispatcher.Dispatch(new SetFacetsAction([facet]));
        // Selecting the facet adds the area clause that the second data row expects in the filter.
        if (facetSelected)
        {
            dispatcher.Dispatch(new SelectFacetAction(facet));
        }

        // The term is in the state before the component renders, so its first search already uses
        // it.
        dispatcher.Dispatch(new SetSearchParametersAction(new SearchParameters { SearchTerm = "proc" }));

        var cut = Render<SearchResultComponent>(p => p.Add(x => x.Company, "demo").Add(x => x.TenantId, "t"));

        // Results arrive through an asynchronous effect, so the check is retried until the cards
        // appear.
        cut.WaitForAssertion(() => Assert.Equal(["Order Processing", "Procure to Pay"], cut.FindAll("p.card").Select(e => e.TextContent)));
        Assert.Equal("2", cut.Find("p.count").TextContent);
        // The area total is 2 + 1 = 3, and each type shows its own count in brackets.
        Assert.Contains("Processes 3: Process (2),Task (1)", cut.Markup);
        Assert.Contains("proc", cut.Find(".sy-search-refinements").TextContent);
        // The last recorded request is the search whose body the assertions inspect.
        var body = Newtonsoft.Json.Linq.JObject.Parse(_search.Requests[^1].Body);
        Assert.Equal("proc", (string?)body["searchText"]);
        Assert.Equal(filter, (string?)body["filter"]);
        // The component asks for pages of 12 hits.
        Assert.Equal(12, (int)body["size"]!);
    }

    [Fact]
    public void ValidPeriod_InACultureWithTheThaiCalendar_WritesAndReadsGregorianDates()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // th-TH uses the Thai Buddhist calendar by default, so any culture-dependent date text
        // would show a different year; the finally block restores the culture for later tests on
        // this thread.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
        try
        {
            Evvitor.App.Navigator.UI.Models.DateTimeSet? sent = null;
            var filter = Render<Evvitor.App.Navigator.UI.Shared.Ui.Filter.DateFilter>(p => p
                .Add(x => x.ShowAsInline, true).Add(x => x.OnDateChanged, (Evvitor.App.Navigator.UI.Models.DateTimeSet set) => sent = set));

            // The bound is written in ISO Gregorian form, not in the Thai calendar.
            Assert.Equal("9999-12-31", filter.Find("input[name=dateFromLower]").GetAttribute("max"));
            // The typed ISO date raises OnDateChanged and should be read back as the Gregorian
            // date.
            filter.Find("input[name=dateFromLower]").Input("2024-05-01");
            Assert.Equal(new DateTime(2024, 5, 1), sent!.LowerBound);
            // The upper input's minimum follows the chosen lower bound.
            Assert.Equal("2024-05-01", filter.Find("input[name=dateFromUpper]").GetAttribute("min"));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task TopBar_EnterAfterTypingOnFromAPickedSuggestion_SearchesTheNewText()
    {
        // Its own context: the top bar's dropdowns need the tooltip services, which dispose only asynchronously.
        await using var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        // This context reuses the class's stub handler, so the suggestions receive the same two
        // hits.
        context.Services.AddSingleton(RestService.For<ISearchApi>(new HttpClient(_search) { BaseAddress = new("http://host/") }, settings));
        // Unlike the constructor, this Fluxor registration scans no SearchResultEffects.
        context.Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers), typeof(SearchResultState), typeof(SearchResultReducers)));
        context.Services.AddLocalization();
        context.Services.ConfigureToolTipComponents();
        context.Services.AddBlazoredLocalStorage();
        context.Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>()
            .AddScoped<INavigationService, NavigationService>().AddScoped<IFavoriteService, FavoriteService>();
        // The profile client is registered over ProfileServiceStub so that the top bar's services
        // can be resolved.
        context.Services.AddSingleton(new Dictionary<string, string>()).AddTransient<ProfileServiceStub>().AddTransientProfileClient<ProfileServiceStub>("http://localhost/api/profile");
        context.ComponentFactories.AddStub<TopBarButtonComponent>();
        context.ComponentFactories.AddStub<UserMenuComponent>();
        // The suggestions stub prints only how many suggested results it was given.
        context.ComponentFactories.AddStub<SearchSuggestionsComponent>(p => $"<p class=\"suggestions\">{p.Get(x => x.SuggestedResults).Count}</p>");
        await context.Services.GetRequiredService<IStore>().InitializeAsync();
        var dispatcher = context.Services.GetRequiredService<IDispatcher>();
        var storage = new StorageDto { Id = "t" };
        dispatcher.Dispatch(new SetUserInfoAction(new UserDto { IsAuthenticated = true, CurrentStorage = storage, Storages = [storage] }));
        dispatcher.Dispatch(new SetCompanyAction(new CompanyDto("demo", "Demo")));
        var cut = context.Render<TopBarComponent>();
        var box = cut.Find("input[type=text]");

        box.Input("proc");
        // A key-up on an ordinary key starts the suggestion lookup for "proc"; the stub's two hits
        // make the count "2".
        box.KeyUp(new KeyboardEventArgs { Code = "KeyC" });
        cut.WaitForAssertion(() => Assert.Equal("2", cut.Find("p.suggestions").TextContent), TimeSpan.FromSeconds(5));
        // ArrowDown moves onto a suggestion, so one is picked when more text is typed.
        cut.Find("input[type=text]").KeyUp(new KeyboardEventArgs { Code = "ArrowDown" });
        // More text and Enter before the suggestions for it arrive.
        cut.Find("input[type=text]").Input("proce");
        cut.Find("input[type=text]").KeyUp(new KeyboardEventArgs { Code = "KeyE" });
        // Enter comes right after typing "proce", before any suggestions for the new text have
        // been loaded.
        cut.Find("input[type=text]").KeyUp(new KeyboardEventArgs { Code = "Enter" });

        cut.WaitForAssertion(() =>
        {
            // The page must navigate to /search with the typed text "proce", not with the picked
            // suggestion.
            Assert.EndsWith("/search", context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().Uri);
            Assert.Equal("proce", context.Services.GetRequiredService<IState<SearchResultState>>().Value.SearchParameters.SearchTerm);
        }, TimeSpan.FromSeconds(5));
    }
}
