/*
 * Shows one UserAction as a card and reports user clicks to the parent through callbacks. The due
 * date and a localized type label are derived from Action. MoveToNextState cycles the state
 * NotStarted, Started, Finished, then back to NotStarted. It emits the target state with the
 * action id and leaves Action unchanged, so the parent must apply the change.
 */
using System;
using System.Threading.Tasks;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
public partial class UserActionCard : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Parameter] public UserAction Action { get; init; } = new UserAction();
    [Parameter] public EventCallback<UserAction> OnSelect { get; init; }
    [Parameter] public string Responsible { get; init; }
    [Parameter] public EventCallback<ActionStateChangedEventArgs> StatusChanged { get; init; }

    /// <summary>
    /// "d" is the short date pattern of the current culture.
    /// </summary>
    private string Date => Action.DueDate.ToString("d");
    /// <summary>
    /// The enum member name is the resource key; a missing key yields the name itself.
    /// </summary>
    private string Type => Localizer[Action.Type.ToString()];

    private async Task MoveToNextState()
    {
        // Started is the fallback for any state value not matched below.
        var toState = State.Started;
        switch (Action.State)
        {
            case State.NotStarted:
                toState = State.Started;
                break;
            case State.Started:
                toState = State.Finished;
                break;
            case State.Finished:
                toState = State.NotStarted;
                break;
        }

        // Only the id and target state are sent; the new state appears here once the parent passes
        // an updated Action.
        await StatusChanged.InvokeAsync(new ActionStateChangedEventArgs
        {
            State = toState,
            Id = Action.Id,
        });
    }

    private async Task Select()
    {
        // Hands the whole Action object to the parent, not just its id.
        await OnSelect.InvokeAsync(Action);
    }
}
