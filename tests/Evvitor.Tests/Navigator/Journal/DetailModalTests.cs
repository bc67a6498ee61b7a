/*
 * These tests run the detail modal's effects over the real DetailsService, a search client on stub
 * HTTP and the data provider factory, with a fixed global state. CreateEffects routes each stub
 * request by its path and body: view configuration, release history or the element search.
 * RecordingDispatcher only records actions, so each test reads the dispatched actions and calls
 * any follow-up effect itself. Display data built from the view configuration is also rendered
 * through the typed property components, and the reducers are driven directly.
 */
using System.Collections.Immutable;
using System.Reflection;
using Bunit;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body.TypedComponents;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Service.Search.Client;
using Evvitor.Tests.Navigator.Graphics;
using Evvitor.Tests.Search;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evvitor.Tests.Navigator.Journal;

/// <summary>
/// The detail modal's effects over the real DetailsService, search client (stub HTTP) and data provider factory,
/// and its reducers.
/// </summary>
public class DetailModalTests
{
    /// <summary>
    /// One search hit with three related items of different types and one viewer link. The \n
    /// inside Purpose is a JSON escape, so the parsed value holds a line break.
    /// </summary>
    private const string ElementJson = """
        {"TotalCount":1,"Values":[{"Document":{"VersionId":"f4249ca3-38ef-57a2-a134-3c8270341e3f","ContainerId":"a8e379a4-4098-5118-a6dc-06a1dc7317ef",
         "Type":"mainProcess","Name":"Customer Complaint Handling","HtmlDescription":"<p>Complaints</p>","Purpose":"Resolve\nand learn","LiveDataInfoExists":false,
         "ImageUrl":"/img.svg","Links":[{"Property":"viewerLinks","Title":"Poster","Url":"/poster.pdf"}],
         "AggregatedRelations":[{"VersionId":"e189ffbd-2d83-5050-ae1a-eb44562109d2","Name":"Complaint Manager","Type":"role","Relation":"responsibleRole","IsAggregated":false},
           {"ContainerId":"bdd640fb-0667-4ad1-9c80-317fa3b1799d","Name":"Anna Schmidt","Type":"user","Relation":"processOwner","IsAggregated":false},
           {"VersionId":"3d32358d-e002-503a-a7b9-29f4c74b5297","Name":"Quality Assurance","Type":"orgUnit","Relation":"organizationFilters","IsAggregated":false}],
         "VersionHistory":[{"Version":"2.0"},{"Version":"1.0"}]}}]}
        """;

    /// <summary>
    /// Order is always 0, and the booleans are written as lowercase JSON literals, because C# would
    /// format a bool as True or False.
    /// </summary>
    private static string Property(string name, string field, string type = "String", bool related = false, bool image = false)
        => $$"""{"Name":"{{name}}","IndexField":"{{field}}","AttributeDataType":"{{type}}","IsRelated":{{(related ? "true" : "false")}},"IsImage":{{(image ? "true" : "false")}},"Order":0}""";

    // Two categories the configuration allows and one it leaves out.
    private static readonly string ViewJson = $$"""
        {"Categories":[
          {"Name":"infoDetailContentCategory","Groups":[{"Name":"general","Properties":[{{Property("name", "Name")}},{{Property("description", "HtmlDescription", "HTML")}},
            {{Property("purpose", "Purpose", "MultiLine")}},{{Property("image", "ImageUrl", image: true)}},{{Property("liveData", "LiveDataInfoExists", "Boolean")}},{{Property("missing", "Nowhere")}}]}]},
          {"Name":"detailsDetailContentCategory","Groups":[{"Name":"relations","Properties":[{{Property("responsibleRole", "AggregatedRelations", related: true)}},
            {{Property("processOwner", "AggregatedRelations", related: true)}},{{Property("organizationFilters", "AggregatedRelations", related: true)}},{{Property("viewerLinks", "Links", "Links")}}]}]},
          {"Name":"overview","Groups":[{"Name":"other","Properties":[{{Property("version", "Version")}}]}]}]}
        """;

    /// <summary>
    /// Two versions of the same element, newest first; the release history test expects this order
    /// to be kept.
    /// </summary>
    private const string VersionsJson = """{"TotalCount":2,"Values":[{"Document":{"Name":"Customer Complaint Handling","Version":"2.0"}},{"Document":{"Name":"Customer Complaint Handling","Version":"1.0"}}]}""";

    [Fact]
    public async Task SelectingAnElement_ShowsEachAllowedPropertyThroughItsTypedProviderAndLoadsTheReleaseHistory()
    {
        // The effects use the default ElementJson, so this test sees all three relation types and
        // the links.
        var (effects, handler) = CreateEffects();
        var dispatcher = new RecordingDispatcher();

        await effects.OnSelectFullDetailElementAction(new SelectFullDetailElementAction(Guid.Parse("f4249ca3-38ef-57a2-a134-3c8270341e3f"), false), dispatcher);

        var selected = Assert.Single(dispatcher.Actions.OfType<SetSelectedDetailElementAction>());
        Assert.Equal("Customer Complaint Handling", selected.Element.Name);
        // The expected pairs follow the property order in the allowed categories. The missing
        // property, whose field the document lacks, is dropped, as is everything in the overview
        // category. The three related properties get different providers; the only difference in
        // their data is the related item's Type: role, user or orgUnit.
        Assert.Equal(
            [("name", typeof(DefaultDataProvider)), ("description", typeof(HtmlDataProvider)), ("purpose", typeof(MultiLineDataProvider)),
             ("image", typeof(ImageUrlProvider)), ("liveData", typeof(BooleanDataProvider)), ("responsibleRole", typeof(RelatedDataProvider)),
             ("processOwner", typeof(UsersListDataProvider)), ("organizationFilters", typeof(RelatedTagDataProvider)), ("viewerLinks", typeof(LinksDataProvider))],
            selected.DisplayData.Select(d => (d.Property.Name, d.DataProvider.GetType())));
        // The view request carries the element's type and the culture id 1033 taken from the fixed
        // global state.
        Assert.Contains(handler.Requests, r => r.Url.EndsWith("/document/properties/Default/mainProcess/1033/True"));
        // The release history load is keyed by the element's ContainerId, not by the VersionId it
        // was selected with.
        Assert.Equal(Guid.Parse("a8e379a4-4098-5118-a6dc-06a1dc7317ef"), Assert.Single(dispatcher.Actions.OfType<LoadReleaseHistoryElementsAction>()).ContainerId);

        // The recording dispatcher runs no effects, so the follow-up effect is called by hand with
        // the recorded container id.
        await effects.OnLoadReleaseHistoryElementsAction(new LoadReleaseHistoryElementsAction(selected.Element.ContainerId), dispatcher);

        // The effect first dispatches null to clear the old history, then the loaded versions in
        // the order the search returned.
        Assert.Collection(dispatcher.Actions.OfType<SetReleaseHistoryElementsAction>(), cleared => Assert.Null(cleared.Elements),
            loaded => Assert.Equal(["2.0", "1.0"], loaded.Elements.Select(e => e.Version)));
        Assert.Contains(handler.Requests, r => r.Body?.Contains("\"mode\":\"releaseHistory\"") == true && r.Body.Contains("ContainerId eq \\u0027a8e379a4-4098-5118-a6dc-06a1dc7317ef"));
    }

    /// <summary>
    /// Text with angle brackets is checked both with no search text and with a search text that
    /// occurs inside the brackets.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("policy")]
    public async Task AMultiLineOrStringValue_ShowsItsTextAsWritten(string searchText)
    {
        // "\\n" in a normal C# string is a backslash and n, matching the escape in the raw JSON so
        // the Replace finds it.
        var (effects, _) = CreateEffects(ElementJson.Replace("Resolve\\nand learn", "Answer within 2 days <see policy>").Replace("\"Name\":\"Customer Complaint Handling\"", "\"Name\":\"Complaints <policy>\""));
        var dispatcher = new RecordingDispatcher();
        await effects.OnSelectFullDetailElementAction(new SelectFullDetailElementAction(Guid.Parse("f4249ca3-38ef-57a2-a134-3c8270341e3f"), false), dispatcher);
        var data = Assert.Single(dispatcher.Actions.OfType<SetSelectedDetailElementAction>()).DisplayData;
        var (purpose, name) = (data.Single(d => d.Property.Name == "purpose"), data.Single(d => d.Property.Name == "name"));

        // This is a separate bUnit context; loose JS mode lets calls that have no setup return
        // defaults instead of failing.
        await using var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddLocalization().ConfigureToolTipComponents().AddSingleton<IDateService, DateService>().AddSingleton<IDispatcher>(dispatcher)
            .AddSingleton(DispatchProxy.Create<INavigationService, GraphicComponentsTests.FakeProxy>());
        var cut = context.Render<MultiLinePropertyComponent>(p => p.Add(c => c.DataProvider, (MultiLineDataProvider)purpose.DataProvider)
            .Add(c => c.SelectedFilters, new DetailModalFilterArgs { SearchText = searchText }).Add(c => c.UiDisplay, purpose));

        var text = context.Render<StringPropertyComponent>(p => p.Add(c => c.DataProvider, (DefaultDataProvider)name.DataProvider)
            .Add(c => c.SelectedFilters, new DetailModalFilterArgs { SearchText = searchText }).Add(c => c.UiDisplay, name));

        // Equal text content means the bracketed text was shown as text and not taken as markup,
        // with or without a search term.
        Assert.Equal("Answer within 2 days <see policy>", cut.Find("[data-id=collapsible-text]").TextContent.Trim());
        Assert.Equal("Complaints <policy>", text.Find("[data-id=collapsible-text]").TextContent.Trim());
    }

    [Fact]
    public async Task AReleaseHistoryWithNoEntries_ShowsItsTabAsLoaded()
    {
        await using var context = new BunitContext();
        context.Services.AddLocalization().AddSingleton<IDateService, DateService>().AddSingleton<IDispatcher>(new RecordingDispatcher())
            .AddSingleton(DispatchProxy.Create<INavigationService, GraphicComponentsTests.FakeProxy>());

        // An empty list, unlike null, means the history has loaded with nothing in it.
        var tab = context.Render<DetailsReleaseHistoryTab>(p => p.Add(c => c.ReleaseHistoryElements, []));

        // A loaded tab leaves its button enabled and shows no spinner.
        Assert.False(tab.Find("button").HasAttribute("disabled"));
        Assert.Empty(tab.FindAll(".fa-spin"));
    }

    [Fact]
    public async Task AnUnknownElement_ClearsTheSelection()
    {
        // The element search returns no hits, so the selected id matches nothing.
        var (effects, _) = CreateEffects("""{"TotalCount":0,"Values":[]}""");
        var dispatcher = new RecordingDispatcher();

        await effects.OnSelectFullDetailElementAction(new SelectFullDetailElementAction(Guid.NewGuid()), dispatcher);

        var selected = Assert.Single(dispatcher.Actions.OfType<SetSelectedDetailElementAction>());
        // An unknown element still dispatches a selection, but with a null element, which clears
        // the one shown.
        Assert.Null(selected.Element);
        // No history is asked for when there is no element to take a container id from.
        Assert.Empty(dispatcher.Actions.OfType<LoadReleaseHistoryElementsAction>());
    }

    [Fact]
    public void Reducers_KeepOneFilterPerCategoryAndCloseToTheDefaults()
    {
        // A null element list ends up as an empty AvailableElements, not null.
        var state = DetailModalReducers.OnSetAvailableElementsActions(new DetailModalState(), new SetAvailableElementsActions(null!));
        Assert.Empty(state.AvailableElements);

        state = DetailModalReducers.OnSetDetailModalFilterArgsAction(state, new SetDetailModalFilterArgsAction("info", new DetailModalFilterArgs()));
        // Setting filters twice under the same category key replaces the first entry, leaving one.
        state = DetailModalReducers.OnSetDetailModalFilterArgsAction(state, new SetDetailModalFilterArgsAction("info", new DetailModalFilterArgs()));
        state = DetailModalReducers.OnSetDetailModalVisibilityAction(state, new SetDetailModalVisibilityAction(true));
        Assert.Single(state.SelectedFilters);
        Assert.True(state.IsVisible);

        // Closing resets visibility to the state's default and clears every selected filter.
        state = DetailModalReducers.OnCloseDetailsModalAction(state, new CloseDetailsModalAction());
        Assert.Equal(new DetailModalState().IsVisible, state.IsVisible);
        Assert.Empty(state.SelectedFilters);
    }

    private static (DetailModalEffects Effects, StubHandler Handler) CreateEffects(string elementJson = ElementJson)
    {
        // The path check runs first, so only requests outside the view configuration route have
        // their body read. .Result blocks until the body is read.
        var (services, handler) = StubHandler.Register(request =>
            request.RequestUri!.AbsolutePath.Contains("/document/properties/") ? StubHandler.Json(ViewJson)
            : request.Content!.ReadAsStringAsync().Result.Contains("releaseHistory") ? StubHandler.Json(VersionsJson)
            : StubHandler.Json(elementJson));
        // The fixed global state supplies the company, the culture id 1033 and the storage id the
        // details service reads.
        var global = new FixedState<GlobalState>(new GlobalState
        {
            CurrentCompany = new CompanyDto("demo", "Demo"),
            CurrentCulture = new System.Globalization.CultureInfo(1033),
            UserInfo = new UserDto { CurrentStorage = new StorageDto { Id = "3f9c2b71-5d0e-4a8b-9c64-1e7f2a9d4b30" } },
        });
        var details = new DetailsService(global, NullLogger<DetailsService>.Instance, services.GetRequiredService<ISearchClient>());
        // The modal state is a fresh default, and the provider factory gets a real DateService.
        return (new DetailModalEffects(details, new FixedState<DetailModalState>(new()), global, NullLogger<DetailModalEffects>.Instance,
            new DetailDataProviderFactory(new DateService())), handler);
    }
}

/// <summary>A Fluxor state that always holds one value.</summary>
public sealed class FixedState<T>(T value) : IState<T>
{
    /// <summary>
    /// Value never changes, so code that reads the state always sees the value passed to the
    /// constructor.
    /// </summary>
    public T Value => value;

    /// <summary>
    /// Subscriptions are ignored, so listeners are never told of a change.
    /// </summary>
    public event EventHandler StateChanged { add { } remove { } }
}

/// <summary>A Fluxor dispatcher that records what is dispatched.</summary>
public sealed class RecordingDispatcher : IDispatcher
{
    public List<object> Actions { get; } = [];

    public event EventHandler<ActionDispatchedEventArgs> ActionDispatched { add { } remove { } }

    /// <summary>
    /// Dispatch only appends, so no reducer or effect runs; callers read Actions and run any
    /// follow-up themselves.
    /// </summary>
    public void Dispatch(object action) => Actions.Add(action);
}
