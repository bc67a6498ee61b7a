/*
 * Declares a journey header component whose parent supplies title, icon, KPI label, color and
 * content, and a details callback; OpenDetails forwards a details request to that callback so the
 * parent handles it.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;

[Authorize]
public partial class JourneyHeaderComponent
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Private and not a parameter, so a parent cannot set it; it starts closed.
    /// </summary>
    private bool IsOpen { get; set; } = false;

    private async Task OpenDetails()
    {
        // With no callback bound, InvokeAsync completes without doing anything.
        await OnDetailsClick.InvokeAsync();
    }
    
    [Parameter] public string Icon { get; init; }
    [Parameter] public string IconColor { get; init; }
    [Parameter] public string KpiColor { get; init; }
    [Parameter] public RenderFragment KpiContent { get; init; }
    [Parameter] public string KpiLabel { get; init; }
    [Parameter] public EventCallback OnDetailsClick { get; init; }
    [Parameter] public string Title { get; init; }
}
