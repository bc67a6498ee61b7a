/*
 * Declares an intro component taking an image source and text from its parent, with four services
 * supplied by dependency injection.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;


[Authorize]
public partial class IntroComponent
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Both parameters are init-only and stay null when the parent omits them.
    /// </summary>
    [Parameter] public string ImageSrc { get; init; }
    [Parameter] public string Text { get; init; }
}
