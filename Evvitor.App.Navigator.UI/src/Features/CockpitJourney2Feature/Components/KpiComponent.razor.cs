/*
 * Declares a KPI component that takes a color, label and content fragment from its parent, plus an
 * open flag, and receives four services by dependency injection.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;

[Authorize]
public partial class KpiComponent
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    
    [Parameter] public string Color { get; init; }
    
    [Parameter] public RenderFragment Content { get; init; }
    
    /// <summary>
    /// Defaults to true when the parent omits it, and its setter lets the component change it
    /// later.
    /// </summary>
    [Parameter] public bool IsOpen { get; set; } = true;
    
    [Parameter] public string Label { get; init; }
}
