/*
 * Code-behind for an authorized-only Blazor component that receives localization, Fluxor dispatch,
 * date and navigation services by injection, plus the id of the element it displays.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget;

[Authorize]
public partial class ProcessOrchestrationComponent
{
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }

    /// <summary>
    /// Init-only, so the component's own code cannot reassign it; the value comes from the parent's
    /// attribute.
    /// </summary>
    [Parameter] public Guid ElementId { get; init; }
}
