/*
 * Code-behind for a release history component: it takes a list of release history entries and an
 * optional review date from its parent, and has the date, navigation, localization and Fluxor
 * dispatch services injected.
 */
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Shared.Components
{
    [Authorize]
    public partial class ReleaseHistoryComponent : ComponentBase
    {
        //Dependency Injection
        [Inject]
        private IDateService DateService { get; set; }
        [Inject]
        private INavigationService NavigationService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Defaults to an empty list, so the collection is never null when the parent omits it.
        /// </summary>
        [Parameter]
        public List<ReleaseHistoryElement> ReleaseHistoryElements { get; init; } = new List<ReleaseHistoryElement>();

        /// <summary>
        /// Null when the parent supplies no review date.
        /// </summary>
        [Parameter]
        public DateTime? ReviewDate { get; init; }
    }
}
