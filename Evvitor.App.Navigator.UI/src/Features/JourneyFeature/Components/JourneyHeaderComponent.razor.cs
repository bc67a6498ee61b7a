/*
 * Header for a journey page, built from an icon, a title and a KPI label, color and content, all
 * passed in as parameters. The details action does no work of its own: it hands the click back to
 * the parent through the OnDetailsClick callback.
 */
#nullable disable

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Fluxor;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;

[Authorize]
public partial class JourneyHeaderComponent : ComponentBase
{
    // Renders the header information for a journey
    #region Parameters

    [Parameter] public string Icon { get; init; }
    [Parameter] public string IconColor { get; init; }
    [Parameter] public string KpiColor { get; init; }
    [Parameter] public RenderFragment KpiContent { get; init; }
    [Parameter] public string KpiLabel { get; init; }
    /// <summary>
    /// Parent-supplied handler that is run when the details action is used.
    /// </summary>
    [Parameter] public EventCallback OnDetailsClick { get; init; }
    [Parameter] public string Title { get; init; }

    #endregion

    // Data
    private bool IsOpen { get; set; } = false;

    // Service DI
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    // Opens the details
    private async Task OpenDetails()
    {
        // If the parent did not set OnDetailsClick, the default EventCallback has no delegate and
        // this call completes without doing anything.
        await OnDetailsClick.InvokeAsync();
    }
}
