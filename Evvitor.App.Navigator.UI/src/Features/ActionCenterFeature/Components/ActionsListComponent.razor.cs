/*
 * Shows actions supplied by the parent and reports user interactions back through callbacks
 * instead of changing the list itself. Actions are filtered per State, user ids are resolved to
 * names, and a state change becomes an updated copy passed to OnUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;


[Authorize]
public partial class ActionsListComponent : ComponentBase
{
    [Parameter] public List<UserAction> FilteredActions { get; set; }

    [Parameter] public ActionGrouping GroupActionsBy { get; set; }

    [Parameter] public EventCallback<UserAction> OnSelect { get; init; }
    [Parameter] public EventCallback<UserAction> OnUpdate { get; init; }

    private async Task ChangeState(ActionStateChangedEventArgs stateChangedEvent)
    {
        // An Id not in FilteredActions raises no callback; the `with` copy leaves the listed item
        // itself unmodified, so the parent must apply the update.
        UserAction? updated = FilteredActions.Find(a => a.Id == stateChangedEvent.Id);
        if (updated == null)
            return;
        await OnUpdate.InvokeAsync(updated with
        {
            State = stateChangedEvent.State
        });
    }

    private List<UserAction> GetActions(State state)
    {
        return FilteredActions
            .Where(x => x.State == state)
            .ToList();
    }

    private string GetUserName(Guid userId)
    {
        // Falls back to the Guid text when no user matches or the name is null.
        return AllUsers.FirstOrDefault(x => x.UserId == userId)?.FullName ?? userId.ToString();
    }

    private async Task Select(UserAction action)
    {
        await OnSelect.InvokeAsync(action);
    }
}
