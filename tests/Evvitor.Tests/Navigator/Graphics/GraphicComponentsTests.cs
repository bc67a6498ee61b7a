/*
 * Renders the graphic components in bunit and checks what each hands to JavaScript, what it
 * renders and where a click leads. Setup must run before rendering: it registers a stubbed search
 * API, the real graphic service and DispatchProxy fakes answering by member name. It then
 * initializes the Fluxor store and dispatches the canvas app configuration. The fake navigation
 * service records NavigateToElement arguments into _navigatedTo, which the click tests inspect.
 * The time frame picker test builds its own services instead, with the real date, feature and
 * navigation services.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Reflection;
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.UI.Features.EditorGraphicFeature.Components;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Components;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Tests.Search;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Graphics;

/// <summary>
/// The graphic jobs through their real components, with the real Fluxor global store, the real graphic service over
/// the Refit search client (HTTP answered by a stub) and bunit's JS interop standing in for the canvas app and svg.js.
/// </summary>
public class GraphicComponentsTests : BunitContext
{
    /// <summary>
    /// New ids are made on each run. The search stub returns Task1 as the task's version id and
    /// Task1Container as its container id, and the editor SVG's link carries Task1Container.
    /// </summary>
    private static readonly Guid Process = Guid.NewGuid(), Task1 = Guid.NewGuid(), Task1Container = Guid.NewGuid();
    /// <summary>
    /// The components must pass this JSON on unchanged; the tests compare it as a whole string.
    /// </summary>
    private const string Graphic = """{"Elements":[{"ShapeId":"1","ContainerId":"c","Name":"Register complaint"}]}""";

    /// <summary>
    /// Filled by Record whenever the fake navigation service's NavigateToElement is called.
    /// </summary>
    private readonly List<object> _navigatedTo = [];

    [Fact]
    public async Task CanvasComponent_HandsTheGraphicAndLiveDataToTheCanvasApp_AndReportsAShapeClick()
    {
        await Setup();
        (Guid, Guid)? selected = null;

        var cut = Render<CanvasComponent>(p => p
            .Add(c => c.CompanyId, "demo").Add(c => c.TenantId, "tenant")
            .Add(c => c.GraphicJson, Graphic).Add(c => c.LiveDataJson, """[{"id":"c","value":3}]""")
            .Add(c => c.OnElementSelected, ((Guid, Guid) ids) => selected = ids));

        // The canvas app is set up by asynchronous JS calls after rendering, so the test waits
        // until the batch call appears before checking the whole sequence.
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "performBatchOperations"));
        // Distinct keeps the order of first calls: the .NET reference is handed over, the files
        // check answers true from Setup, and only then do initialization and the batch follow.
        Assert.Equal(["setDotnetReference", "areCanvasAppFilesLoaded", "initializeCanvasApp", "performBatchOperations"],
            JSInterop.Invocations.Select(i => i.Identifier).Distinct());
        // The batch's first argument is the operation list. loadJson carries the graphic and
        // loadKpiJson the live data, in that order.
        var operations = (IEnumerable<CanvasAppOperation>)JSInterop.Invocations["performBatchOperations"][0].Arguments[0]!;
        Assert.Equal(["loadJson", "loadKpiJson"], operations.Select(o => o.Method));
        Assert.Equal(Graphic, operations.First().Args[0]);

        // The canvas app reports a click on a shape with its version and container ids.
        await cut.InvokeAsync(() => cut.Instance.OpenDetailModalWithFullVersions(Task1.ToString(), Task1Container.ToString()));
        // The canvas app sends the ids as strings, and the callback receives them parsed into a
        // (version, container) tuple.
        Assert.Equal((Task1, Task1Container), selected);
    }

    [Fact]
    public async Task PureEditorGraphicComponent_ShowsTheEditorSvg_AndALinkClickOpensItsElement()
    {
        await Setup();

        // The component fetches the editor SVG, which the search stub answers for any path ending
        // in /EditorGraphic with a link to Task1Container.
        var cut = Render<PureEditorGraphicComponent>(p => p
            .Add(c => c.CompanyId, "demo").Add(c => c.TenantId, "tenant")
            .Add(c => c.Element, new GraphicElement { VersionId = Process, SearchDocumentKey = "P_1033" }));

        // Waits until the fetched SVG, with its linked anchor, is in the markup.
        cut.WaitForAssertion(() => Assert.NotNull(cut.Find("a[data-pz-link-id]")));
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "SvgClickManager.registerClickHandlers");
        // Calls the Svg component's click handler directly, as the registered JS click handler
        // would, passing the link's container id.
        await cut.InvokeAsync(() => cut.FindComponent<Svg>().Instance.OnClientClickAsync(Task1Container.ToString()));

        // Exactly one navigation must happen, and the element it navigates to must carry the
        // clicked container id.
        Assert.Equal(Task1Container, Assert.IsType<GraphicElement>(Assert.Single(_navigatedTo)).ContainerId);
    }

    [Fact]
    public async Task JournalGraphicComponent_DrawsTheGraphicThroughTheCanvas()
    {
        await Setup();

        var cut = Render<GraphicComponent>(p => p
            .Add(c => c.CompanyId, "demo").Add(c => c.TenantId, "tenant").Add(c => c.GraphicJson, Graphic)
            .Add(c => c.ElementId, Process).Add(c => c.VersionId, Process).Add(c => c.ContainerId, Guid.NewGuid())
            .Add(c => c.ContentElements, ImmutableList<JournalElement>.Empty));

        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "performBatchOperations"));
        Assert.Single(cut.FindComponents<CanvasComponent>());
        // The journal component draws through exactly one canvas and hands it the graphic JSON
        // unchanged.
        Assert.Equal(Graphic, cut.FindComponent<CanvasComponent>().Instance.GraphicJson);
    }

    [Fact]
    public async Task PerformanceComponent_ShowsMaturityRiskLevelAndTheCounts()
    {
        await Setup();
        // The fractions 0.5 and 0.25 are expected to show as 50% and 25%. The relations are two
        // risks and one system.
        var element = new JournalElement
        {
            ProcessMaturityFraction = 0.5f,
            RiskLevelFraction = 0.25f,
            AggregatedRelations = [new JournalElementRelation { Relation = "risks" }, new JournalElementRelation { Relation = "risks" }, new JournalElementRelation { Relation = "systems" }],
        };

        var cut = Render<Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.PerformanceWidget.PerformanceComponent>(p => p
            .Add(c => c.Element, element)
            .Add(c => c.Tasks, [new JournalElement { Type = "processInterfacePlaceholder" }, new JournalElement { Type = "task" }]));

        Assert.Contains("width:50%", cut.Markup);
        Assert.Contains("rotate(calc(0.25turn * 0.5))", cut.Markup);
        Assert.Equal(["50%", "25%"], cut.FindAll("p.text-3xl, span.text-2xl").Select(e => e.TextContent));
        // These texts show the localizer keys because Setup's fake localizer returns each key as
        // its own value.
        Assert.All(["1 Journal_Interfaces", "1 Journal_Systems", "2 Journal_BusinesObjects", "2 Journal_Risks"], text => Assert.Contains(text, cut.Markup));
    }

    [Fact]
    public async Task TimeFramePicker_EndingAt2400_SetsTheRangeToTheEndOfTheDay()
    {
        // Loose mode lets JS calls without a setup return defaults instead of failing the render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddBlazoredLocalStorage();
        Services.AddLocalization();
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers)));
        Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>().AddScoped<INavigationService, NavigationService>();
        Services.AddSingleton<Evvitor.Base.Components.ToolTip.Services.IPopperService>(new Evvitor.Base.Components.ToolTip.Services.PopperService(JSInterop.JSRuntime));
        // The store must be initialized before rendering so the picker can read and dispatch to
        // GlobalState.
        await Services.GetRequiredService<IStore>().InitializeAsync();
        var picker = Render<TimeFramePicker>(p => p
            .Add(x => x.DateRanges, new List<Evvitor.App.Navigator.UI.Models.RangePreset>())
            .Add(x => x.LiveDataMappingPerTimeRange, new Dictionary<int, int>()));

        // Opens the picker, then the last toggle, which is the time dropdown inside it. The test
        // picks the last "24:00" entry and applies.
        picker.Find("[data-id=dropdown-toggle]").Click();
        picker.FindAll("[data-id=dropdown-toggle]")[^1].Click();
        picker.FindAll("li").Last(li => li.TextContent.Trim() == "24:00").Click();
        picker.FindAll("button").First(b => b.TextContent.Trim() == "Apply").Click();

        var range = Services.GetRequiredService<IState<GlobalState>>().Value.LiveDataInfo;
        // An end of 24:00 is kept as 23:59:59 of that day. The stored end is converted to local
        // time before its time of day is compared.
        Assert.Equal(new TimeSpan(23, 59, 59), range.EndDate!.Value.ToLocalTime().TimeOfDay);
    }

    private async Task Setup()
    {
        // Loose mode answers every unset JS call with a default. Only the files check needs a real
        // answer, and true lets the canvas component go on to initialize.
        JSInterop.Mode = JSRuntimeMode.Loose;
        JSInterop.Setup<bool>("areCanvasAppFilesLoaded").SetResult(true);
        // Routes by path: /EditorGraphic gets an SVG whose link carries Task1Container, and every
        // other search gets one task document with Task1 and Task1Container.
        var search = new StubHandler(request => request.RequestUri!.AbsolutePath.EndsWith("/EditorGraphic")
            ? StubHandler.Json($"""<svg><a data-pz-link-id="{Task1Container}"><text>Register complaint</text></a></svg>""")
            : StubHandler.Json($$$"""{"values":[{"document":{"ContainerId":"{{{Task1Container}}}","VersionId":"{{{Task1}}}","Name":"Register complaint","Type":"task"}}]}"""));
        // Refit serializes with Newtonsoft and camel-case property names.
        var refit = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));

        Services.AddBlazoredLocalStorage();
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers)));
        Services.AddSingleton(RestService.For<ISearchApi>(new HttpClient(search) { BaseAddress = new("http://host/") }, refit));
        Services.AddSingleton<IGraphicService, GraphicService>();
        // Navigation reports company "demo" and tenant "tenant", echoes absolute URIs and records
        // NavigateToElement calls. Every other member gets null, which FakeProxy turns into a
        // default.
        Services.AddSingleton(Fake<INavigationService>((name, args) => name switch
        {
            "get_Uri" or "get_BaseUri" => "http://host/demo/tenant/graphic/x",
            "ToAbsoluteUri" => new Uri((string)args![0]!),
            "NavigateToElement" => Record(args![0]!),
            "GetCompanyShortName" => "demo",
            "GetTenantId" => "tenant",
            _ => null,
        }));
        // Every member of the culture service, whatever its name, answers en-US.
        Services.AddSingleton(Fake<ICultureService>((name, _) => Task.FromResult(CultureInfo.GetCultureInfo("en-US"))));
        // Echoes the first argument as both the name and the value of the localized string.
        Services.AddSingleton(Fake<IStringLocalizer<SharedResources>>((_, args) => new LocalizedString((string)args![0]!, (string)args[0]!)));
        // Only GetNumberOfElementsWithLiveData is answered, with 0.
        Services.AddSingleton(Fake<ILiveDataService>((name, _) => name == "GetNumberOfElementsWithLiveData" ? Task.FromResult(0) : null));
        // These services only need to resolve, so each gets a FakeProxy with its default answer.
        // The interface type is known only at run time, so the generic Create is found through
        // reflection. The lookup asks for the overload with two type parameters and no arguments,
        // then closes it over the interface and FakeProxy.
        foreach (var unused in new[] { typeof(IDateService), typeof(INavigatorApi), typeof(IFeatureService) })
        {
            Services.AddSingleton(unused, typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create), 2, [])!
                .MakeGenericMethod(unused, typeof(FakeProxy)).Invoke(null, null)!);
        }

        // The store must be initialized before Dispatch, or the configuration action would not
        // reach the state.
        await Services.GetRequiredService<IStore>().InitializeAsync();
        // The canvas component loads its app from this URL.
        Services.GetRequiredService<IDispatcher>().Dispatch(new SetConfigurationAction(new Configuration { CanvasApp = new() { CanvasAppUrl = "canvas-app/canvas-app.js" } }));
    }

    /// <summary>
    /// Returns a finished task so the component's awaited navigation completes.
    /// </summary>
    private Task Record(object element)
    {
        _navigatedTo.Add(element);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The proxy comes back typed as T, so it is cast through object to set its answer.
    /// </summary>
    private static T Fake<T>(Func<string, object?[]?, object?> answer)
    {
        var fake = DispatchProxy.Create<T, FakeProxy>();
        ((FakeProxy)(object)fake!).Answer = answer;
        return fake;
    }

    /// <summary>
    /// Answers an interface's calls by member name; what it leaves unanswered gives a finished task or the default.
    /// </summary>
    public class FakeProxy : DispatchProxy
    {
        /// <summary>
        /// By default nothing is answered, so every call falls to the defaults in Invoke.
        /// </summary>
        public Func<string, object?[]?, object?> Answer { get; set; } = (_, _) => null;

        /// <summary>
        /// A null answer falls back by return type: a plain Task gets a finished task, a value type
        /// other than void gets its default instance, and anything else gets null. A Task&lt;T&gt;
        /// member therefore gets null, which is why Setup answers such members explicitly, as with
        /// Task.FromResult(0).
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args)
            => Answer(method!.Name, args) ?? (method.ReturnType == typeof(Task) ? Task.CompletedTask
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null);
    }
}
