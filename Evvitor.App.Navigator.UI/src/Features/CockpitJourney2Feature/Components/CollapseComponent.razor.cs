/*
 * Renders a collapsible section with an optional title, tag and content. IsOpen is private state
 * seeded from IsInitiallyOpen once, in OnInitialized. As a result, later changes to the
 * IsInitiallyOpen parameter do not reset it.
 */
using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;

[Authorize]
public partial class CollapseComponent : ComponentBase
{
    [Parameter] public RenderFragment? Content { get; init; }
    [Parameter] public bool IsInitiallyOpen { get; init; } = false;
    [Parameter] public bool IsLinked { get; init; } = false;
    /// <summary>
    /// Used when the parent supplies no colour.
    /// </summary>
    [Parameter] public string TagColor { get; init; } = "blue";
    [Parameter] public string? Tag { get; init; }
    [Parameter] public string? Title { get; init; }
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    /// <summary>
    /// Kept apart from the IsInitiallyOpen parameter so the component can change its own open state
    /// without writing to a parameter.
    /// </summary>
    private bool IsOpen { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    protected override void OnInitialized()
    {
        IsOpen = IsInitiallyOpen;
        base.OnInitialized();
    }
}
