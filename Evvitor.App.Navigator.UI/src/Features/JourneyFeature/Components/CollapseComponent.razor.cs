/*
 * Code-behind for a collapsible Blazor section with a title, an optional coloured tag and a
 * content fragment, shown only to authorized users; its open state starts from a parameter.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;

[Authorize]
public partial class CollapseComponent
{
  [Parameter]
  public RenderFragment Content { get; init; }

  [Parameter]
  public bool IsInitiallyOpen { get; init; }

  [Parameter]
  public bool IsLinked { get; init; }

  [Parameter]
  public string Tag { get; init; }

  /// <summary>
  /// Falls back to "blue" when the parent passes no colour.
  /// </summary>
  [Parameter]
  public string TagColor { get; init; } = "blue";

  [Parameter]
  public string Title { get; init; }

  [Inject]
  private IDateService DateService { get; set; }

  [Inject]
  private INavigationService NavigationService { get; set; }

  [Inject]
  private IStringLocalizer<Evvitor.App.Navigator.UI.Resources.SharedResources> Localizer { get; set; }

  [Inject]
  private Fluxor.IDispatcher Dispatcher { get; set; }

  private bool IsOpen { get; set; }

  protected override void OnInitialized()
  {
    // Copied only once at initialization, so a parent changing IsInitiallyOpen later does not
    // reset IsOpen.
    IsOpen = IsInitiallyOpen;
    base.OnInitialized();
  }
}
