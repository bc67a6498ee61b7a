/*
 * Injects date, navigation, localization and Fluxor dispatch services for the journal's skeleton
 * view and requires an authorized user. The class holds no logic of its own.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Fluxor;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals;

[Authorize]
public partial class JournalSkeletonComponent : ComponentBase
{
    #region Injected

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    #endregion
}
