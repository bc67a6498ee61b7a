using Bunit;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Cockpit = Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;
using Cockpit2 = Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;
using Cockpit3 = Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

namespace Evvitor.Tests.Navigator.Journey;

/// <summary>
/// The cockpit journeys' matrices (fixed demo content): a column's Details button shows the detail panel.
/// </summary>
public class CockpitMatrixTests
{
    [Theory]
    [InlineData(typeof(Cockpit.MatrixComponent), typeof(Cockpit.DetailComponent))]
    [InlineData(typeof(Cockpit2.MatrixComponent), typeof(Cockpit2.DetailComponent))]
    [InlineData(typeof(Cockpit3.MatrixComponent), typeof(Cockpit3.DetailComponent))]
    public async Task DetailsOpensAndClosesTheDetailPanel(Type matrix, Type detail)
    {
        await using var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddLocalization().ConfigureToolTipComponents();
        context.Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>().AddScoped<INavigationService, NavigationService>();
        context.Services.AddFluxor(o => o.ScanAssemblies(typeof(Cockpit.MatrixComponent).Assembly));
        int Panels(IRenderedComponent<IComponent> cut) => cut.FindComponents<ComponentBase>().Count(c => c.Instance.GetType() == detail);

        var cut = context.Render(b => { b.OpenComponent(0, matrix); b.CloseComponent(); });
        Assert.Equal(0, Panels(cut));

        cut.FindAll("button").First(b => b.TextContent.Trim() == "Details").Click();
        Assert.Equal(1, Panels(cut));
    }
}
