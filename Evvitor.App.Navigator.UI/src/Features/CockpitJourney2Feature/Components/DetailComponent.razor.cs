/*
 * Holds a detail view whose only logic is handing a close request to its parent through the
 * OnClose callback.
 */
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components
{
    [Authorize]
    public partial class DetailComponent : ComponentBase
    {
        [Parameter]
        public EventCallback OnClose { get; init; }
        [Inject] private IDateService DateService { get; set; } = null!;
        [Inject] private INavigationService NavigationService { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject] private IDispatcher Dispatcher { get; set; } = null!;

        /// <summary>
        /// If the parent bound no handler, InvokeAsync on the default EventCallback completes
        /// without doing anything, so Close is safe to call either way.
        /// </summary>
        private async Task Close() { await OnClose.InvokeAsync(); }

    }
}
