/*
 * Lets the user pick journal elements from the Tasks parameter in a modal and hands the chosen set
 * to the parent. The parent controls visibility through IsVisible and is asked to hide the modal
 * via OnVisibilityChanged. Clicks go through SelectTask, which flips membership in the private
 * SelectedTasks set. Close drops the selection before hiding. Confirm hides the modal and passes
 * the set itself, not a copy, and leaves it filled.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
public partial class TaskSelectionModalComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public EventCallback<HashSet<JournalElement>> OnModalConfirmed { get; init; }
    [Parameter] public EventCallback<bool> OnVisibilityChanged { get; init; }
    [Parameter] public ImmutableList<JournalElement> Tasks { get; set; } = ImmutableList<JournalElement>.Empty;
    /// <summary>
    /// Membership follows JournalElement equality, so adding an element that is already present
    /// changes nothing.
    /// </summary>
    private HashSet<JournalElement> SelectedTasks { get; set; } = [];

    private void Close()
    {
        // Clearing before hiding means a cancelled selection is gone when the modal is shown
        // again.
        SelectedTasks.Clear();
        OnVisibilityChanged.InvokeAsync(false);
    }

    private void Confirm()
    {
        OnVisibilityChanged.InvokeAsync(false);
        // The parent receives the live set, which still holds these elements after confirming.
        OnModalConfirmed.InvokeAsync(SelectedTasks);
    }

    /// <summary>
    /// Removing a task that is not in the set is a no-op, so repeated deselects are harmless.
    /// </summary>
    private void OnSelectTask(JournalElement task, bool isSelected)
    {
        if (isSelected)
            SelectedTasks.Add(task);
        else SelectedTasks.Remove(task);
    }

    private void SelectTask(JournalElement task)
    {
        // Toggles membership: for a task already in the set, Contains is true, so isSelected is
        // false and the task is removed.
        OnSelectTask(task, !SelectedTasks.Contains(task));
    }
}
