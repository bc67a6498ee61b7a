/*
 * Authorized journal header dropdown that lets the user pick a graphic kind from the list its
 * parent passes in. It also receives the current view mode as a JournalState selection and a flag
 * for whether an editor graphic exists. Each choice is handed back to the parent through
 * OnSelectGraphicKind rather than dispatched from here.
 */
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Header;

[Authorize]
  public partial class ProcessJournalHeaderDropdownComponent {
    [Inject]
    private IDateService DateService { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;

    [Parameter]
    public List<JournalGraphicKind> GraphicKinds { get; init; } = default!;

    [Parameter]
    public IStateSelection<JournalState, JournalGraphicKind>? GraphicViewMode { get; init; }

    [Parameter]
    public bool IsEditorGraphicExisting { get; init; }

    [Parameter]
    public EventCallback<JournalGraphicKind> OnSelectGraphicKind { get; init; }

    /// <summary>
    /// Picking a view only notifies the parent; this component keeps no selection state of its own.
    /// </summary>
    private void OnSelectGraphicView(JournalGraphicKind graphicKind)
    {
        this.OnSelectGraphicKind.InvokeAsync(graphicKind);
    }
}
