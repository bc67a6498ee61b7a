/*
 * Shows the signed-in user's actions. It merges actions fetched from the service bus API with
 * copies kept in browser local storage under "CurrentActions", which is keyed by user id, then
 * narrows them with the current filter for display. OnInitializedAsync subscribes to changes of
 * the selected user info so LoadActions runs again for a new user, loads once for the current
 * value, and fetches the participant list from search. ApplyFilter saves its arguments in
 * CurrentfilterArgs, which every Matches* predicate reads. UpdateAction adds or replaces an action
 * by Id, saves the whole list, closes the modal and filters again.
 */
using System.Collections.Immutable;
using System.Globalization;
using Blazored.LocalStorage;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
[Route("/{Company}/{TenantId}/actions")]
public partial class ActionCenterComponent : FluxorComponent
{
    /// <summary>
    /// The Company and TenantId route values are passed to both the service bus and search calls.
    /// </summary>
    [Parameter] public string Company { get; init; }
    [Parameter] public string TenantId { get; init; }

    /// <summary>
    /// The full merged list; FilteredActions is derived from it and is rebuilt by ApplyFilter after
    /// every change.
    /// </summary>
    private ImmutableList<UserAction> AllActions { get; set; } = ImmutableList.Create<UserAction>();

    private ImmutableArray<UserRef> AllUsers { get; set; } = ImmutableArray.Create<UserRef>();
    /// <summary>
    /// Kept between calls so reloading or editing actions reapplies the filter the user last chose.
    /// </summary>
    private UserActionsFilterArgs CurrentfilterArgs { get; set; } = new();
    private UserAction? CurrentModalAction { get; set; }
    [Inject] private IStateSelection<GlobalState, UserDto> CurrentUser { get; init; }
    [Inject] private IDateService DateService { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    private List<UserAction> FilteredActions { get; set; } = new();

    private bool IsModalVisible { get; set; }
    [Inject] private ILocalStorageService LocalStorageService { get; init; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private ISearchApi SearchApi { get; init; }
    [Inject] private IServiceBusApi ServiceBusApi { get; init; }

    protected override async Task OnInitializedAsync()
    {
        // The callback reloads actions whenever UserInfo changes; the direct call below loads
        // actions for the value present now.
        CurrentUser.Select(s => s.UserInfo, selectedValueChanged: async user =>
        {
            await LoadActions(user);
        });
        await LoadActions(CurrentUser.Value);
        await LoadAllUsers();
        await base.OnInitializedAsync();
    }

    private void ApplyFilter(UserActionsFilterArgs filterArgs)
    {
        CurrentfilterArgs = filterArgs;
        // An action is shown only if it passes all five predicates.
        FilteredActions = AllActions.Where(a =>
                MatchesSearchText(a) &&
                MatchesState(a) &&
                MatchesType(a) &&
                MatchesInvolved(a) &&
                MatchesDate(a))
            .ToList();
        StateHasChanged();
        Log.Information("DEBUG: {Count} elements with Filter: {Filter}", FilteredActions.Count, filterArgs);
    }

    private void CloseActionModal()
    {
        CurrentModalAction = null;
        IsModalVisible = false;
    }

    private async Task LoadActions(UserDto user)
    {
        // A missing or unparsable Id gives Guid.Empty, which skips the backend request and looks
        // up no real stored entry.
        var userId = Guid.TryParse(user?.Id, out var parsedId) ? parsedId : Guid.Empty;
        var userActionsDictionary =
            await LocalStorageService.GetItemAsync<Dictionary<Guid, List<UserAction>>>("CurrentActions");
        // The backend's actions (the seed's and the sent requests) come first; an action stored in
        // this browser replaces the one of the same Id, so edits made here are kept.
        var response = userId == Guid.Empty ? null : await ServiceBusApi.GetActions(Company, TenantId, userId);
        var stored = userActionsDictionary?.GetValueOrDefault(userId) ?? [];
        // Example: the backend returns A(Id 1) and B(Id 2), and storage holds B'(Id 2) and C(Id
        // 3). The result is A, B', C, with the remaining backend items first and the stored ones
        // appended.
        if (response is { IsSuccessStatusCode: true, Content: not null })
            AllActions = response.Content.Where(a => stored.All(s => s.Id != a.Id)).Concat(stored).ToImmutableList();
        // Without an answer from the backend, AllActions keeps whatever it held before unless the
        // user has a stored entry.
        else if (user != null && userId != Guid.Empty && (userActionsDictionary?.ContainsKey(userId) ?? false))
            AllActions = userActionsDictionary[userId].ToImmutableList() ??
                         ImmutableList.Create<UserAction>();
        ApplyFilter(CurrentfilterArgs);
    }
    private async Task LoadAllUsers()
    {
        // Only the participants facet of the response is used, to build the list of users.
        var options = SearchUtils.CreateEvaluationWidgetSearchOptions(
            TenantId,
            Company,
            CultureInfo.CurrentCulture.LCID,
            pageSize: 7,
            pageIndex: 1,
            sortBy: default
        );
        var response = await SearchApi.GetSearchResultAsync(options);
        // A failed or empty response leaves AllUsers empty rather than throwing.
        var userIds = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Facets.ParticipantsFacet.ToUsers()
            : new List<UserRef>();
        AllUsers = userIds.ToImmutableArray();
    }

    private bool MatchesDate(UserAction action)
    {
        // Both bounds are inclusive and a null bound is open. A due date equal to the lower or the
        // upper bound passes.
        if (CurrentfilterArgs.DueDate.LowerBound is { } lower &&
            lower > action.DueDate)
            return false;
        if (CurrentfilterArgs.DueDate.UpperBound is { } upper)
            return action.DueDate <= upper;
        return true;
    }

    private bool MatchesInvolved(UserAction action)
    {
        if (!CurrentfilterArgs.Involved.IsEmpty)
        {
            // An action matches if at least one selected user's id appears in its InvolvedUserIds.
            var actionInvolved =
                CurrentfilterArgs.Involved.Select(x => x.UserId).Intersect(action.InvolvedUserIds);
            return actionInvolved.Any();
        }

        return true;
    }

    private bool MatchesSearchText(UserAction action)
    {
        // This is a case-insensitive substring test, and whitespace-only text means no filter.
        // While text is set, an action with a null Name never matches.
        if (!string.IsNullOrWhiteSpace(CurrentfilterArgs.SearchText))
            return action.Name?.Contains(CurrentfilterArgs.SearchText, StringComparison.OrdinalIgnoreCase) ?? false;

        return true;
    }

    private bool MatchesState(UserAction action)
    {
        // A null State means the filter does not restrict by state; the same holds for Type below.
        if (CurrentfilterArgs.State is { } stateFilter)
            return action.State == stateFilter;
        return true;
    }

    private bool MatchesType(UserAction action)
    {
        if (CurrentfilterArgs.Type is { } typeFilter)
            return action.Type == typeFilter;
        return true;
    }

    private void OpenActionModal(UserAction action)
    {
        CurrentModalAction = action;
        IsModalVisible = true;
    }

    private async Task StoreChanges()
    {
        var userId = Guid.TryParse(CurrentUser.Value?.Id, out var parsedId) ? parsedId : Guid.Empty;
        // Without a usable user id nothing is written.
        if (userId == Guid.Empty) return;
        var userActionsDictionary =
            await LocalStorageService.GetItemAsync<Dictionary<Guid, List<UserAction>>>("CurrentActions");
        userActionsDictionary ??= new();
        // Other users' entries survive because the dictionary is read first. This user's entry is
        // replaced by the full list, backend actions included, so later loads prefer these stored
        // copies.
        userActionsDictionary[userId] = AllActions.ToList();
        await LocalStorageService.SetItemAsync("CurrentActions", userActionsDictionary);
    }

    private async Task UpdateAction(UserAction action)
    {
        // Actions are matched by Id; an unknown Id is appended.
        var existingAction = AllActions.FirstOrDefault(a => a.Id == action.Id);

        // Add a new action
        if (existingAction == null) AllActions = AllActions.Add(action);
        else AllActions = AllActions.SetItem(AllActions.IndexOf(existingAction), action);


        await StoreChanges();

        CloseActionModal();
        // Filtering again makes the new or edited action appear or disappear according to the
        // active filter.
        ApplyFilter(CurrentfilterArgs);
    }
}
