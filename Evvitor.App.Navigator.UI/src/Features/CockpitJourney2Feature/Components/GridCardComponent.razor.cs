/*
 * Holds a card component's inputs: title, count as text, icon name, color and library, a content
 * fragment and open and padding flags, all set by the parent, while four services come from
 * dependency injection.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;


[Authorize]
public partial class GridCardComponent
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    
    [Parameter] public RenderFragment Content { get; init; }
    [Parameter] public string Count { get; init; }
    [Parameter] public string Icon { get; init; }
    [Parameter] public string IconColor { get; init; }
    [Parameter] public string IconLib { get; init; } = "duotone";
    /// <summary>
    /// Unlike the init-only parameters, IsOpen has a setter, so the component can change it after
    /// the parent sets it.
    /// </summary>
    [Parameter] public bool IsOpen  { get; set; }
    [Parameter] public bool Padding { get; init; } = true;
    [Parameter] public string Title { get; init; }
}
