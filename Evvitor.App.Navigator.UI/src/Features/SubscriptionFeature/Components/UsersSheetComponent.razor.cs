/*
 * Code-behind for a sheet of users that only declares injected services and parameters and has no
 * logic of its own. The parent supplies the users through ItemsProvider and handles adding,
 * removing, searching and closing through the event callbacks. The pending changes and the owner
 * count are passed in from outside.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Immutable;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.InfiniteScrolling;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public partial class UsersSheetComponent
{
    [Inject] private IDateService DateService { get; set; } = default!;
    [Inject] private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    IDispatcher Dispatcher { get; set; } = default!;

    /// <summary>
    /// Defaults to an empty change set, so the sheet works even when the parent supplies none.
    /// </summary>
    [Parameter] public UserGroupAffiliationChanges UserChanges { get; init; } = new UserGroupAffiliationChanges();

    [Parameter] public bool FilterUsersSheetEnabled { get; set; }

    [Parameter] public ItemsProviderRequestDelegate<User> ItemsProvider { get; init; }

    [Parameter] public EventCallback<ImmutableList<User>> OnAddUsers { get; init; }

    [Parameter] public EventCallback OnCloseUsersSheet { get; init; }

    [Parameter] public EventCallback<ImmutableList<string>> OnRemoveUsers { get; init; }

    [Parameter] public EventCallback<string> OnSearchTextChanged { get; init; }

    [Parameter] public int OwnerCount { get; init; }
}
