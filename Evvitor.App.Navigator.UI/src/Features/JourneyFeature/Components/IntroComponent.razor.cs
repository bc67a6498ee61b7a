/*
 * Code-behind for an authorized-only Blazor intro block that takes a container id, image source,
 * text and type as parameters and gets date, navigation, localization and Fluxor dispatch services
 * by injection; it holds no logic of its own.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;

[Authorize]
public partial class IntroComponent
{
  [Parameter]
  public Guid ContainerId { get; init; }

  [Parameter]
  public string ImageSrc { get; init; }

  [Parameter]
  public string Text { get; init; }

  [Parameter]
  public string Type { get; init; }

  [Inject]
  private IDateService DateService { get; set; }

  [Inject]
  private INavigationService NavigationService { get; set; }

  [Inject]
  private IStringLocalizer<Evvitor.App.Navigator.UI.Resources.SharedResources> Localizer { get; set; }

  [Inject]
  private Fluxor.IDispatcher Dispatcher { get; set; }
}
