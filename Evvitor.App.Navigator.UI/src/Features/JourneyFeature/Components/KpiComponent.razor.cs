/*
 * Razor component restricted to authorized users; its parent supplies a color, label, content and
 * open flag, and the framework injects date, navigation, localization and Fluxor dispatch
 * services.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components
{
    [Authorize]
    public partial class KpiComponent : ComponentBase
    {
        [Parameter]
        public string Color { get; init; }

        [Parameter]
        public RenderFragment Content { get; init; }

        /// <summary>
        /// The framework sets injected properties after construction, so they are still null inside
        /// a constructor.
        /// </summary>
        [Inject]
        private IDateService DateService { get; set; }
        [Inject]
        private INavigationService NavigationService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Defaults to true when the parent omits it.
        /// </summary>
        [Parameter]
        public bool IsOpen { get; set; } = true;

        [Parameter]
        public string Label { get; init; }
    }
}
