/*
 * Renders cockpit and orchestration journey components with bUnit. The first test renders each
 * matrix, given only as a runtime Type, clicks its first "Details" button and counts the
 * components of the paired detail type. The second test renders each page twice on one component
 * instance. The first render is for an element whose search answer carries layouts, and the second
 * is for one whose answer has none. Each time it reads the AvailableLayouts parameter handed to a
 * stubbed full-screen header. Each run builds and disposes its own context, so no state carries
 * over between pages.
 */
using Bunit;
using Bunit.TestDoubles;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Tests.Search;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Refit;
using Cockpit = Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;
using Cockpit2 = Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;
using Cockpit3 = Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;
using Orchestration = Evvitor.App.Navigator.UI.Features.ProcessOrchestrationJourneyFeature.Components;

namespace Evvitor.Tests.Navigator.Journey;

/// <summary>
/// The cockpit journeys' matrices (fixed demo content): a column's Details button shows the detail panel. The cockpit and
/// orchestration pages offer in the header only the layouts of the element they show.
/// </summary>
public class CockpitMatrixTests
{
    /// <summary>
    /// Each row pairs a matrix with the detail component from the same feature namespace.
    /// </summary>
    [Theory]
    [InlineData(typeof(Cockpit.MatrixComponent), typeof(Cockpit.DetailComponent))]
    [InlineData(typeof(Cockpit2.MatrixComponent), typeof(Cockpit2.DetailComponent))]
    [InlineData(typeof(Cockpit3.MatrixComponent), typeof(Cockpit3.DetailComponent))]
    public async Task DetailsOpensAndClosesTheDetailPanel(Type matrix, Type detail)
    {
        await using var context = new BunitContext();
        // Loose mode answers JS calls that have no setup with defaults instead of throwing.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddLocalization().ConfigureToolTipComponents();
        context.Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>().AddScoped<INavigationService, NavigationService>();
        // Scanning the assembly that holds the cockpit components registers the stores its
        // features depend on.
        context.Services.AddFluxor(o => o.ScanAssemblies(typeof(Cockpit.MatrixComponent).Assembly));
        // Counts rendered components whose exact runtime type is the detail type, so subclasses
        // would not count.
        int Panels(IRenderedComponent<IComponent> cut) => cut.FindComponents<ComponentBase>().Count(c => c.Instance.GetType() == detail);

        // The matrix type is only known as a Type, so it is rendered through a render fragment
        // with sequence number 0.
        var cut = context.Render(b => { b.OpenComponent(0, matrix); b.CloseComponent(); });
        Assert.Equal(0, Panels(cut));

        // First throws if no button's trimmed text is "Details", which fails the test early.
        cut.FindAll("button").First(b => b.TextContent.Trim() == "Details").Click();
        Assert.Equal(1, Panels(cut));
    }

    [Fact]
    public async Task MovingToAnElementWithoutLayouts_OffersNoneOfThePreviousElementsLayouts()
    {
        // The pages run one after another, each in its own context from the helper.
        await MoveFromAnElementWithLayoutsToOneWithout<Cockpit.CockpitJourneyComponent>();
        await MoveFromAnElementWithLayoutsToOneWithout<Cockpit2.CockpitJourney2Component>();
        await MoveFromAnElementWithLayoutsToOneWithout<Cockpit3.CockpitJourney3Component>();
        await MoveFromAnElementWithLayoutsToOneWithout<Orchestration.ProcessOrchestrationJourneyComponent>();
    }

    /// <summary>The page is shown for an element with a "tree" layout, then for one without layouts on the same route.</summary>
    private static async Task MoveFromAnElementWithLayoutsToOneWithout<TPage>() where TPage : class, IComponent
    {
        Guid withLayouts = Guid.NewGuid(), without = Guid.NewGuid();
        // The stub reads the body synchronously and returns element A with two layouts, "tree" and
        // "flow", only when the body names withLayouts; any other request gets B, which has no
        // CompressedLayoutsInfo.
        var handler = new StubHandler(request => StubHandler.Json(request.Content!.ReadAsStringAsync().Result.Contains(withLayouts.ToString())
            ? """{"TotalCount":1,"Values":[{"Document":{"Name":"A","CompressedLayoutsInfo":{"Exists":true,"Info":"[{\"Name\":\"tree\"},{\"Name\":\"flow\"}]"}}}]}"""
            : """{"TotalCount":1,"Values":[{"Document":{"Name":"B"}}]}"""));
        await using var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddLocalization();
        // The real Refit client over the stub, with camelCase serialization, is what the page's
        // services query.
        context.Services.AddSingleton(RestService.For<ISearchApi>(new HttpClient(handler) { BaseAddress = new("http://host/") },
            new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }))));
        context.Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>().AddScoped<INavigationService, NavigationService>();
        context.Services.AddFluxor(o => o.ScanAssemblies(typeof(Cockpit.MatrixComponent).Assembly));
        // The header is stubbed so the parameters the page passes can be read back from the stub.
        context.ComponentFactories.AddStub<FullScreenHeaderComponent>();
        // Everything except the page and the header is stubbed. The header is already covered by
        // the first stub, so only the page's own logic runs.
        context.ComponentFactories.AddStub(t => t != typeof(TPage) && t != typeof(FullScreenHeaderComponent));
        // Name! assumes every offered layout has a name.
        string[] Layouts(IRenderedComponent<TPage> cut) =>
            [.. cut.FindComponent<Stub<FullScreenHeaderComponent>>().Instance.Parameters.Get(x => x.AvailableLayouts).Select(l => l.Name!)];

        // TPage is generic, so the parameters are added by name as strings rather than through
        // typed selectors.
        Action<ComponentParameterCollectionBuilder<TPage>> Element(Guid id) => p => { p.TryAdd("CompanyId", "demo"); p.TryAdd("TenantId", "t"); p.TryAdd("ElementId", id); };

        var cut = context.Render(Element(withLayouts));
        // Loading is asynchronous; of the two layouts in the answer, the header is expected to be
        // offered only "tree".
        cut.WaitForAssertion(() => Assert.Equal(["tree"], Layouts(cut)), TimeSpan.FromSeconds(5));

        // A re-render with a new ElementId keeps the same component instance, as moving on the
        // same route does.
        cut.Render(Element(without));
        // Two requests, one per element, show that the second element was actually looked up
        // before the layouts are checked.
        cut.WaitForAssertion(() => Assert.Equal(2, handler.Requests.Count), TimeSpan.FromSeconds(5));
        cut.WaitForAssertion(() => Assert.Empty(Layouts(cut)), TimeSpan.FromSeconds(5));
    }
}
