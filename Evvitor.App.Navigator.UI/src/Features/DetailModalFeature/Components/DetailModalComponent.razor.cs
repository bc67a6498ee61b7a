/*
 * Renders the detail modal from Fluxor state. When the state marks the modal visible, it passes
 * six values from that state to a FullDetailComponent as parameters; otherwise it renders nothing.
 * As a FluxorComponent it re-renders when the injected state changes, so the modal is shown,
 * hidden and refreshed through dispatched state updates, not through calls on this component.
 */
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components;

/// <summary>
/// Represents the detail modal component.
/// </summary>
[Authorize]
public class DetailModalComponent : FluxorComponent
{
    [Inject] private IDateService DateService { get; set; } = null!;

    [Inject] private INavigationService NavigationService { get; set; } = null!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// The component's only data source: FluxorComponent subscribes to this state, so each change
    /// runs BuildRenderTree again.
    /// </summary>
    [Inject] public IState<DetailModalState> State { get; init; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var state = State.Value;
        if (!state.IsVisible) return;

        // Sequence numbers are fixed literals so Blazor's diff can match each parameter across
        // renders.
        builder.OpenComponent<FullDetailComponent>(0);
        builder.AddComponentParameter(1, "AvailableElements", state.AvailableElements);
        builder.AddComponentParameter(2, "DetailModalSettings", state.DetailModalSettings);
        builder.AddComponentParameter(3, "IsLoading", state.IsLoading);
        builder.AddComponentParameter(4, "SelectedElement", state.SelectedElement);
        builder.AddComponentParameter(5, "DisplayData", state.DisplayData);
        builder.AddComponentParameter(6, "ReleaseHistoryElements", state.ReleaseHistoryElements);
        builder.CloseComponent();
    }
}
