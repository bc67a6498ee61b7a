/*
 * Declares an [Authorize]-marked component base that receives the date, navigation,
 * shared-resource localizer and Fluxor dispatcher services; its injected properties are private,
 * so only this class could read them.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI;

[Authorize]
public class _Imports : ComponentBase
{
   [Inject]
   private IDateService DateService { get; set; }

   [Inject]
   private INavigationService NavigationService { get; set; }

   [Inject]
   private IStringLocalizer<SharedResources> Localizer { get; set; }

   [Inject]
   private IDispatcher Dispatcher { get; set; }
}
