/*
 * Code-behind for a sheet that lists users and lets the viewer check some of them for removal. The
 * parent supplies the users through ItemsProvider and owns the real changes: removal, search and
 * opening or closing the sheet are passed up through the event callbacks. Checked ids live only
 * here, in an immutable list that is rebuilt on each toggle and emptied once the parent has
 * handled a removal. A new search text goes to the parent before the infinite-scrolling list drops
 * its loaded items.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Immutable;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Shared.Ui.InfiniteScrolling;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public partial class UserOverviewSheetComponent
{
    [Inject] private IDateService DateService { get; set; } = default!;
    [Inject] private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    IDispatcher Dispatcher { get; set; } = default!;

    /// <summary>
    /// Holds no duplicates, since OnCheck adds an id only when it is absent.
    /// </summary>
    private ImmutableList<string> CheckedUserIds { get; set; } = ImmutableList<string>.Empty;

    [Parameter] public UserGroupAffiliationChanges UserChanges { get; init; } = new UserGroupAffiliationChanges();

    [Parameter] public ItemsProviderRequestDelegate<User> ItemsProvider { get; init; }

    [Parameter] public EventCallback<ImmutableList<string>> OnRemoveUsers { get; init; }

    [Parameter] public EventCallback<string> OnSearchTextChanged { get; init; }

    [Parameter] public EventCallback OnSheetToggle { get; init; }

    [Parameter] public int OwnerCount { get; init; }

    [Parameter] public bool UsersSheetEnabled { get; set; }

    private InfiniteScrolling<User> InfiniteScrollingCompoment { get; set; } = default!;

    private bool RemoveUserPrompt { get; set; }

    private string SearchText { get; set; } = string.Empty;

    private bool IsChecked(string userId)
    {
        return CheckedUserIds.Contains(userId);
    }

    private bool IsUserSelectionDisabled(User user)
    {
        // Caps the selection at OwnerCount - 1. With OwnerCount 3 and two ids checked, every
        // unchecked user is disabled, but checked users stay enabled so they can still be
        // unchecked.
        if (!IsChecked(user.Id) && CheckedUserIds.Count == OwnerCount - 1)
        {
            return true;
        }
        // Users already marked as removed in UserChanges cannot be checked again.
        if (UserChanges.IsRemoved(user))
        {
            return true;
        }

        return false;
    }

    private void OnCheck(string userId)
    {
        if (!IsChecked(userId))
        {
            // Immutable lists return a new instance, so the result must be stored back.
            CheckedUserIds = CheckedUserIds.Add(userId);
        }
        else
        {
            CheckedUserIds = CheckedUserIds.Remove(userId);
        }
    }

    private async Task RemoveUsers()
    {
        await OnRemoveUsers.InvokeAsync(CheckedUserIds);
        // The parent keeps the list it was given, because Clear returns a new empty list instead
        // of changing that one.
        CheckedUserIds = CheckedUserIds.Clear();
        // Re-renders so the checkboxes show the cleared selection.
        StateHasChanged();
    }

    private async Task SearchTextChanged(string text)
    {
        SearchText = text;

        // The parent hears the new text before the loaded items are cleared, so items fetched
        // after the clear can use it.
        await OnSearchTextChanged.InvokeAsync(text);
        await InfiniteScrollingCompoment.ClearItems();
    }

    private void ToggleRemoveUserPrompt()
    {
        RemoveUserPrompt = !RemoveUserPrompt;
    }

    private async Task ToggleUsersSheet()
    {
        await OnSheetToggle.InvokeAsync();
    }
}
