/*
 * Shows the subscription groups of one company and tenant, with the user's pinned groups listed
 * ahead of the rest, and pages and filters the subscriptions of the selected group. Selection runs
 * through the Fluxor store: SelectGroup dispatches an id, and the CurrentGroupId listener resolves
 * that id against the in-memory PinnedGroups and Groups lists before reloading subscriptions
 * through ApplyFiltersAsync. Each filter handler stores its value in a Current* property, resets
 * the page and calls ApplyFiltersAsync, which sends every stored filter to
 * GetSubscriptionsInGroupAsync. Pinned groups are always loaded before the other groups so that
 * the second list can leave them out. Create, update, delete, pin and unpin call the service and
 * then reload all groups.
 */
using System.Collections.Immutable;
using System.Globalization;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.Models.Subscriptions.Api;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using UiElement = Evvitor.App.Navigator.UI.Models.UiElement;
using SortOrder = Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.SortOrder;
using GetSubscriptionsRequest = Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.Request.GetSubscriptionsRequest;
using User = Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models.User;
using UserDto = Evvitor.App.Navigator.Models.DataTransferObjects.UserDto;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
[Route("/{CompanyId}/{TenantId}/subscriptions/{GroupIdUrlParameter?}")]
public partial class SubscriptionComponent : FluxorComponent
{
    /// <summary>
    /// Page sizes for group list requests, subscription pages and owner pages. GROUP_PAGE_SIZE is
    /// also the number of groups kept when the sidebar collapses.
    /// </summary>
    const int GROUP_PAGE_SIZE = 20;
    const int GROUP_SUBSCRIPTIONS_PAGE_SIZE = 20;
    const int OWNERS_LOADED_PAGE_SIZE = 20;

    [Parameter]
    public string CompanyId { get; init; } = null!;

    [Parameter]
    public string TenantId { get; init; } = null!;

    /// <summary>
    /// Optional route segment. It only takes effect when it parses as a Guid and matches a loaded
    /// group; otherwise the first pinned group, or else the first group, is selected.
    /// </summary>
    [Parameter]
    public string? GroupIdUrlParameter { get; init; } = string.Empty;

    /// <summary>
    /// Rebuilt through SelectLanguages on every read, so each access creates a new dictionary.
    /// </summary>
    Dictionary<string, string> AllLanguages => SelectLanguages();

    bool CanDeleteGroupElements
    {
        get
        {
            // Only static groups, whose elements are added by hand, allow removing individual entries.
            return SelectedSubscriptionGroup is not null && @SelectedSubscriptionGroup.Type.Equals(SubscriptionGroupType.Static);
        }
    }

    /// <summary>
    /// Null means no author filter. The handlers store null rather than an empty list, so
    /// TotalFilterCount and the service both see the filter as unset.
    /// </summary>
    IEnumerable<string>? CurrentAuthors { get; set; }

    string CurrentCulture => CultureInfo.CurrentCulture.Name;

    IEnumerable<string>? CurrentElementTypes { get; set; }

    /// <summary>
    /// Filter for the group list. GetSubscriptionGroupPageRequestBody falls back to it whenever no
    /// explicit filter is passed, so both first-page loads and full loads honour it.
    /// </summary>
    SubscriptionGroupFilter? CurrentGroupFilter { get; set; }

    /// <summary>
    /// Store selection of the selected group id. Its change callback, registered in
    /// OnInitializedAsync, is what actually switches the displayed group.
    /// </summary>
    [Inject]
    IStateSelection<SubscriptionState, string?> CurrentGroupId { get; init; } = null!;

    IEnumerable<string>? CurrentResponsibles { get; set; }

    string? CurrentSearchText { get; set; }

    string? CurrentSortOrder { get; set; }

    UserDto? CurrentUser => GlobalAppState.Value.UserInfo;

    DateTime? CurrentValidFromLower { get; set; }

    DateTime? CurrentValidFromUpper { get; set; }

    [Inject]
    IDateService DateService { get; set; } = null!;

    [Inject]
    IFeatureService FeatureService { get; init; } = null!;

    [Inject]
    IState<Features.GlobalFeature.Store.GlobalState> GlobalAppState { get; init; } = null!;

    /// <summary>
    /// Group type chosen when the add modal was opened, passed on to the modal.
    /// </summary>
    SubscriptionGroupType GroupModalType { get; set; }

    bool IsAddGroupModalOpen { get; set; } = false;
    bool IsDeleteGroupModalOpen { get; set; } = false;
    bool IsEditGroupModalOpen { get; set; } = false;
    /// <summary>
    /// True after every group has been fetched. When false, Groups holds only the first page.
    /// </summary>
    bool IsGroupSideBarExpanded { get; set; }

    /// <summary>
    /// The setter calls StateHasChanged so the loading state renders at once, even in the middle of
    /// an async method before its next await completes.
    /// </summary>
    bool IsLoadingOwners
    {
        get => _isLoadingOwners;
        set
        {
            _isLoadingOwners = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Same immediate-render setter as IsLoadingOwners, used around subscription loads and
    /// deletions.
    /// </summary>
    bool IsLoadingSubscriptions
    {
        get => _isLoadingSubscriptions;
        set
        {
            _isLoadingSubscriptions = value;
            StateHasChanged();
        }
    }

    [Inject]
    IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    ImmutableList<AggregatedFacetInfo> AggregatedFacetInformation { get; set; } = ImmutableList<AggregatedFacetInfo>.Empty;
    ImmutableArray<UiElement> FilterElements { get; set; } = ImmutableArray<UiElement>.Empty;
    ImmutableList<SubscriptionGroup> Groups { get; set; } = ImmutableList<SubscriptionGroup>.Empty;
    /// <summary>
    /// One-based page of the selected group's subscriptions. It is reset to 1 whenever a filter or
    /// sort order changes.
    /// </summary>
    int GroupSubscriptionsPageNumber { get; set; } = 1;
    IEnumerable<UserRef> Participants { get; set; } = Enumerable.Empty<UserRef>();
    ImmutableList<SubscriptionGroup> PinnedGroups { get; set; } = ImmutableList<SubscriptionGroup>.Empty;

    [Inject]
    ISearchApi SearchApi { get; init; } = null!;

    ImmutableList<SubscriptionElement>? SelectedGroupSubscriptions { get; set; }
    int SelectedGroupSubscriptionsCount { get; set; }
    SubscriptionGroup? SelectedSubscriptionGroup { get; set; }
    /// <summary>
    /// Reads the id held in the store, not SelectedSubscriptionGroup. The two differ between a
    /// dispatch and the moment the store callback resolves the group.
    /// </summary>
    string SelectedSubscriptionGroupId => CurrentGroupId?.Value!;

    bool SidebarOpen { get; set; } = true;

    [Inject]
    ISubscriptionService SubscriptionService { get; init; } = null!;

    [Inject]
    IState<SubscriptionState> SubscriptionState { get; init; } = null!;

    /// <summary>
    /// Counts active filters; each element type, responsible and author counts separately, and sort
    /// order does not count. Example: search text "abc", two element types, one author and only a
    /// lower date give 1 + 2 + 0 + 1 + 1 + 0 = 5.
    /// </summary>
    int TotalFilterCount => (string.IsNullOrWhiteSpace(CurrentSearchText) ? 0 : 1) + (CurrentElementTypes?.Count() ?? 0) + (CurrentResponsibles?.Count() ?? 0) + (CurrentAuthors?.Count() ?? 0) + (CurrentValidFromLower is null ? 0 : 1) + (CurrentValidFromUpper is null ? 0 : 1);
    /// <summary>
    /// Number of non-pinned groups, computed as the server total minus the pinned count. Example:
    /// 45 total and 3 pinned give 42.
    /// </summary>
    int TotalGroupCount { get; set; }

    [Inject]
    IStateSelection<Features.GlobalFeature.Store.GlobalState, UserDto?> UserInfoChangedListener { get; init; } = null!;

    [Inject]
    INavigationService NavigationService { get; set; } = null!;

    [Inject]
    IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Builds one facet per AreaKey from the flat element-type counts. Example: two entries in one
    /// area with counts 3 and 4 become one facet with count 7, named after the first entry's
    /// AreaName, holding types "X (3)" and "Y (4)". Null or empty input yields an empty list.
    /// </summary>
    private static ImmutableList<AggregatedFacetInfo> GetAggregatedFacetInfoFromElementTypes(ImmutableList<AggregatedElementTypeInfo>? elementTypes) => elementTypes switch
    {
        null or { Count: 0 } => ImmutableList<AggregatedFacetInfo>.Empty,
        _ => elementTypes
            .GroupBy(x => x.AreaKey)
            .Select(x => new AggregatedFacetInfo
            {
                ConsolidatedTypes = x.Select(y => new ConsolidatedType
                {
                    AreaKey = y.AreaKey,
                    AreaName = y.AreaName,
                    Key = y.ConsolidatedTypeKey,
                    Name = $"{y.ConsolidatedTypeName} ({y.Count})",
                    StereotypeKey = y.StereoTypeKey,
                    TypeKey = y.TypeKey,
                }).ToList(),
                Count = x.Sum(y => y.Count),
                Name = x.First().AreaName,
                IsSelected = false,
                FacetId = x.Key,
            })
            .ToImmutableList(),
    };

    /// <summary>
    /// Registers the two store listeners before loading, then loads groups and selects the first
    /// group to show. The order matters because selecting a group only searches the lists already
    /// loaded in memory.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Reloads groups on user info changes only while both lists are still empty, so lists that
        // are already loaded are never replaced here.
        UserInfoChangedListener.Select(s => s.UserInfo, null, async _ =>
        {
            if (Groups.IsEmpty && PinnedGroups.IsEmpty)
                await LoadInitialGroupsAsync();
        });

        // Every change of the selected id in the store resolves the group and reloads its
        // subscriptions from page 1. This is the path through which SelectGroup takes effect.
        CurrentGroupId.Select(s => s.SelectedSubscriptionGroupId, null, async groupId => await ChangeOrResetCurrentGroup(true, groupId));

        if (Groups.IsEmpty && PinnedGroups.IsEmpty)
            await LoadInitialGroupsAsync();

        // DetermineGroupIdToSelectAsync may trigger a full group load, so it must finish before
        // SelectInitialGroup searches the lists.
        var groupIdToSelect = await DetermineGroupIdToSelectAsync();
        await SelectInitialGroup(groupIdToSelect);

        await base.OnInitializedAsync();
    }

    protected override void OnParametersSet()
    {
        // Dispatched on every parameter set, so the store follows the tenant in the route.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));
        base.OnParametersSet();
    }

    /// <summary>
    /// Passes every stored filter and the sort order to the subscription load; resetPage = true
    /// jumps back to page 1 first.
    /// </summary>
    private async Task ApplyFiltersAsync(bool resetPage = false)
    {
        if (resetPage)
            GroupSubscriptionsPageNumber = 1;

        await GetSubscriptionsInGroupAsync(GroupSubscriptionsPageNumber, CurrentElementTypes, CurrentAuthors, CurrentResponsibles, CurrentValidFromLower, CurrentValidFromUpper, CurrentSearchText, CurrentSortOrder);
    }

    /// <summary>
    /// Resolves the id by exact string match against the Guid text, pinned groups first. An unknown
    /// id leaves SelectedSubscriptionGroup null, and the subscription load then returns without
    /// fetching. The list is cleared first so stale entries of the previous group are not shown
    /// during the load.
    /// </summary>
    private async Task ChangeOrResetCurrentGroup(bool resetPage = true, string? groupId = null)
    {
        SelectedSubscriptionGroup = PinnedGroups?.Find(x => x.Id.ToString().Equals(groupId)) ?? Groups?.Find(x => x.Id.ToString().Equals(groupId));
        SelectedGroupSubscriptions = ImmutableList<SubscriptionElement>.Empty;

        await ApplyFiltersAsync(resetPage);
    }

    /// <summary>
    /// Keeps all filters and only moves the page.
    /// </summary>
    private async Task ChangePageAsync(int page)
    {
        GroupSubscriptionsPageNumber = page;
        await ApplyFiltersAsync(false);
    }

    private async Task ClearFiltersAsync()
    {
        // Set all filters to default values, preventing filter to be applied by the service
        CurrentElementTypes = null;
        // The sort order is not cleared here, so it survives a filter reset.
        CurrentResponsibles = null;
        CurrentAuthors = null;
        CurrentSearchText = null;
        CurrentValidFromLower = null;
        CurrentValidFromUpper = null;
        GroupSubscriptionsPageNumber = 1;

        await ApplyFiltersAsync(true);
    }

    private void CloseAddGroupModal() => IsAddGroupModalOpen = false;

    private void CloseDeleteGroupModal() => IsDeleteGroupModalOpen = false;

    private void CloseEditGroupModal() => IsEditGroupModalOpen = false;

    /// <summary>
    /// A new group has no earlier users, so only newly added owners and members are sent.
    /// Guid.Parse throws on an id that is not a Guid. Empty filter clauses are sent as null. Groups
    /// are reloaded before selecting, so the store callback can find the new id in the lists.
    /// </summary>
    private async Task CreateSubscriptionGroupAsync((SubscriptionGroup Group, SubscriptionGroupUserChanges UserChanges) groupChanges)
    {
        var (group, (ownerChanges, memberChanges)) = groupChanges;

        var ownerIds = ownerChanges.NewlyAddedUsers;
        var userIds = memberChanges.NewlyAddedUsers;

        var dto = new CreateSubscriptionGroupRequest
        {
            CompanyId = CompanyId,
            TenantId = TenantId, 
            CreateSubscriptionGroupRequestDto = new CreateSubscriptionGroupRequest.CreateSubscriptionGroupDto()
            {
                OwnerIds = ownerIds.Select(x => Guid.Parse(x.Id)).ToImmutableList(),
                UserIds = userIds.Select(x => Guid.Parse(x.Id)).ToImmutableList(),
                Subscriptions = group.Subscriptions.Select(x => new SubscriptionDto { Id = x.ContainerId }).ToImmutableList(),
                Type = group.Type,
                Titles = group.Titles,
                FilterClauses = group.FilterClauses.Count > 0 ? group.FilterClauses.Select(x => x.Select(y => y.ContainerId).ToImmutableList()).ToImmutableList() : null
            }
        };

        var groupId = await SubscriptionService.CreateSubscriptionGroup(dto);

        await LoadAllGroupsAsync();
        SelectGroup(groupId);
    }

    /// <summary>
    /// If the current page holds only the entry being removed, the page steps back by one (never
    /// below 1) so the reload does not land on an empty page. Example: page 3 with one item reloads
    /// page 2. The reload keeps the page instead of resetting it.
    /// </summary>
    private async Task DeleteSubscriptionFromGroupAsync(string subscriptionId)
    {
        IsLoadingSubscriptions = true;

        if (SelectedGroupSubscriptions?.Count == 1)
            GroupSubscriptionsPageNumber = Math.Max(1, GroupSubscriptionsPageNumber - 1);

        await SubscriptionService.DeleteSubscription(CompanyId, TenantId, SelectedSubscriptionGroupId, subscriptionId);

        await ChangeOrResetCurrentGroup(false, SelectedSubscriptionGroupId);

        IsLoadingSubscriptions = false;
    }

    /// <summary>
    /// The neighbour id is computed before the delete, because only then is the deleted group's
    /// position in the lists known.
    /// </summary>
    private async Task DeleteSubscriptionGroupAsync()
    {
        var previousGroupId = GetPreviousGroupId();
        await SubscriptionService.DeleteSubscriptionGroup(CompanyId, TenantId, SelectedSubscriptionGroupId);

        IsDeleteGroupModalOpen = false;

        SelectGroup(previousGroupId);
        await LoadAllGroupsAsync();
    }

    /// <summary>
    /// Returns the URL group id when it is a Guid and matches a loaded group. If the first page
    /// does not contain it, all groups are loaded and the check runs again. Otherwise, or for a
    /// missing or non-Guid parameter, it falls back to the first pinned group, then the first
    /// group, then an empty string. Example: an id belonging to group 35 misses the first 20 and is
    /// found after the full load.
    /// </summary>
    private async Task<string> DetermineGroupIdToSelectAsync()
    {
        if (string.IsNullOrWhiteSpace(GroupIdUrlParameter) || !Guid.TryParse(GroupIdUrlParameter, out _))
            return PinnedGroups?.FirstOrDefault()?.Id.ToString() ?? Groups?.FirstOrDefault()?.Id.ToString() ?? string.Empty;

        if (HasValidGroupIdUrlParameter())
            return GroupIdUrlParameter!;

        await LoadAllGroupsAsync();

        if (HasValidGroupIdUrlParameter())
            return GroupIdUrlParameter!;

        IsGroupSideBarExpanded = false;

        return PinnedGroups?.FirstOrDefault()?.Id.ToString() ?? Groups?.FirstOrDefault()?.Id.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Pages through all groups. The condition page++ * GROUP_PAGE_SIZE &lt; totalCount decides
    /// whether another page is needed. Example: with a total of 45, pages 1, 2 and 3 are fetched,
    /// then 3 * 20 = 60 stops the loop. A null response returns without touching Groups or
    /// TotalGroupCount.
    /// </summary>
    private async Task GetAllSubscriptionGroupsAsync()
    {
        var subscriptionGroups = new List<SubscriptionGroup>();
        int page = 1;
        int totalCount = -1;

        do
        {
            var requestBody = GetSubscriptionGroupPageRequestBody(page: page);
            var response = await SubscriptionService.GetSubscriptionGroups(requestBody);

            if (response is null)
                return;

            // If the total count has changed during the process, take the new count as a margin of error.
            totalCount = Math.Max(totalCount, response.TotalCount);
            subscriptionGroups.AddRange(response.Values);
        }
        while (page++ * GROUP_PAGE_SIZE < totalCount);

        // Pinned groups are removed so that none is listed twice, which requires PinnedGroups to
        // be loaded first.
        Groups = subscriptionGroups.Where(item => !PinnedGroups.Any(x => x.Id == item.Id)).ToImmutableList();
        TotalGroupCount = totalCount - PinnedGroups.Count;
    }

    private async Task GetPinnedSubscriptionGroupsAsync()
    {
        // A null response becomes an empty list, so later lookups never see null.
        var groups = await SubscriptionService.GetPinnedSubscriptionGroupsForUser(CompanyId, TenantId, CurrentCulture);
        PinnedGroups = groups ?? ImmutableList<SubscriptionGroup>.Empty;
    }

    /// <summary>
    /// Picks the group to show after the current one is removed: the previous entry in its own
    /// list, else the next entry, else any other group in Groups and then in PinnedGroups. It
    /// returns null when no other group exists. Example: with Groups [A, B, C] and A current, there
    /// is no previous entry, so B is chosen.
    /// </summary>
    private string? GetPreviousGroupId()
    {
        int currentIndex = Groups.FindIndex(x => x.Id.ToString() == SelectedSubscriptionGroupId);

        if (currentIndex >= 0)
        {
            int prevIndex = currentIndex - 1;
            if (prevIndex >= 0 && prevIndex < Groups.Count)
                return Groups[prevIndex].Id.ToString();

            int nextIndex = currentIndex + 1;
            if (nextIndex < Groups.Count)
                return Groups[nextIndex].Id.ToString();
        }

        // Reached when the current group is not in Groups or has no neighbour there, which applies
        // to pinned groups.
        int currentPinnedIndex = PinnedGroups.FindIndex(x => x.Id.ToString() == SelectedSubscriptionGroupId);

        if (currentPinnedIndex >= 0)
        {
            int prevIndex = currentPinnedIndex - 1;
            if (prevIndex >= 0 && prevIndex < PinnedGroups.Count)
                return PinnedGroups[prevIndex].Id.ToString();

            int nextIndex = currentPinnedIndex + 1;
            if (nextIndex < PinnedGroups.Count)
                return PinnedGroups[nextIndex].Id.ToString();
        }

        return Groups.Find(g => g.Id.ToString() != SelectedSubscriptionGroupId)?.Id.ToString()
            ?? PinnedGroups.Find(g => g.Id.ToString() != SelectedSubscriptionGroupId)?.Id.ToString();
    }

    /// <summary>
    /// A pageSize of 0 means GROUP_PAGE_SIZE, and a null filter means CurrentGroupFilter. Groups
    /// are always requested in ascending order in the current culture.
    /// </summary>
    private GetSubscriptionGroupsRequest GetSubscriptionGroupPageRequestBody(int page, int pageSize = 0, SubscriptionGroupFilter? filter = null)
    {
        pageSize = pageSize == 0 ? GROUP_PAGE_SIZE : pageSize;
        return new GetSubscriptionGroupsRequest
        {
            CompanyId = CompanyId,
            TenantId = TenantId, 
            GetSubscriptionGroupsRequestDto = new GetSubscriptionGroupsRequest.GetSubscriptionGroupsDto()
            {
                CultureName = CurrentCulture,
                Paging = new Paging
                {
                    Page = page,
                    PageSize = pageSize,
                },
                SubscriptionGroupsSortOrder = Evvitor.App.Navigator.Models.SortOrder.Ascending,
                SubscriptionGroupFilter = filter ?? CurrentGroupFilter
            }
        };
    }

    /// <summary>
    /// Fetches only the first page, used for the initial load and for group filter changes. A null
    /// response empties Groups.
    /// </summary>
    private async Task GetSubscriptionGroupsAsync()
    {
        var requestBody = GetSubscriptionGroupPageRequestBody(page: 1, pageSize: GROUP_PAGE_SIZE, filter: CurrentGroupFilter);
        var response = await SubscriptionService.GetSubscriptionGroups(requestBody);

        if (response is null)
        {
            Groups = ImmutableList<SubscriptionGroup>.Empty;
            return;
        }

        Groups = response.Values.Where(item => !PinnedGroups.Any(x => x.Id == item.Id)).ToImmutableList();
        TotalGroupCount = response.TotalCount - PinnedGroups.Count;
    }

    /// <summary>
    /// The count is reset before the null check, so the view shows zero when no group is selected.
    /// An unknown or null sortOrder string falls back to the enum's default value. A null result
    /// leaves the values and participants null.
    /// </summary>
    private async Task GetSubscriptionsInGroupAsync(
        int page = 1,
        IEnumerable<string>? elementTypes = null,
        IEnumerable<string>? authorIds = null,
        IEnumerable<string>? responsibleIds = null,
        DateTime? validFromLower = null,
        DateTime? validFromUpper = null,
        string? searchText = null,
        string? sortOrder = null)
    {
        SelectedGroupSubscriptionsCount = 0;

        if (SelectedSubscriptionGroup is null)
            return;

        IsLoadingSubscriptions = true;

        var dto = new GetSubscriptionsRequest
        {
            CompanyId = CompanyId,
            TenantId = TenantId,
            GroupId = SelectedSubscriptionGroupId,
            GetSubscriptionsRequestDto = new GetSubscriptionsRequest.GetSubscriptionsDto()
            {
                CultureName = CurrentCulture,
                Paging = new Paging
                {
                    Page = page,
                    PageSize = GROUP_SUBSCRIPTIONS_PAGE_SIZE
                },
                SubscriptionFilter = new SubscriptionFilter()
                {
                    ElementTypes = elementTypes?.ToImmutableList(),
                    AuthorIds = authorIds?.ToImmutableList(),
                    ResponsibleIds = responsibleIds?.ToImmutableList(),
                    SearchText = searchText,
                    ValidFromLower = validFromLower,
                    ValidFromUpper = validFromUpper
                },
                SortOrder = Enum.TryParse(sortOrder ?? string.Empty, out SortOrder sortOrderValue) ? sortOrderValue : default
            }
        };

        var result = await SubscriptionService.GetSubscriptions(dto);

        Participants = result?.Participants;
        AggregatedFacetInformation = GetAggregatedFacetInfoFromElementTypes(result?.ElementTypes);

        SelectedGroupSubscriptions = result?.Values;
        SelectedGroupSubscriptionsCount = result?.TotalCount ?? 0;

        IsLoadingSubscriptions = false;
    }

    /// <summary>
    /// Case-insensitive match in both lists, so an upper-case Guid in the URL still matches.
    /// </summary>
    private bool HasValidGroupIdUrlParameter()
    {
        var group = PinnedGroups.Exists(x => string.Equals(x.Id.ToString(), GroupIdUrlParameter, StringComparison.OrdinalIgnoreCase)) ||
                    Groups.Exists(x => string.Equals(x.Id.ToString(), GroupIdUrlParameter, StringComparison.OrdinalIgnoreCase));

        return group;
    }

    /// <summary>
    /// Pinned groups are loaded first because the full load excludes them. The expanded flag is set
    /// because Groups now holds every group.
    /// </summary>
    private async Task LoadAllGroupsAsync()
    {
        await GetPinnedSubscriptionGroupsAsync();
        await GetAllSubscriptionGroupsAsync();
        IsGroupSideBarExpanded = true;
        StateHasChanged();
    }

    /// <summary>
    /// Fetches every owner page of the selected group with the same paging loop as
    /// GetAllSubscriptionGroupsAsync. A group must be selected before this is called. The result
    /// replaces SelectedSubscriptionGroup with a copy made by the with expression that carries the
    /// full owner list.
    /// </summary>
    private async Task LoadAllSubscriptionGroupOwnersAsync()
    {
        IsLoadingOwners = true;

        var subscriptionGroupOwners = new List<User>();
        int page = 1;
        int totalCount = -1;

        do
        {
            var response = await SubscriptionService.GetSubscriptionGroupOwners(CompanyId, TenantId, SelectedSubscriptionGroup!.Id.ToString(), null, OWNERS_LOADED_PAGE_SIZE, page);

            if (response is null)
                return;

            // If the total count has changed during the process, take the new count as a margin of error.
            totalCount = Math.Max(totalCount, response.TotalCount);
            subscriptionGroupOwners.AddRange(response.Values);
        }
        while (page++ * OWNERS_LOADED_PAGE_SIZE < totalCount);

        SelectedSubscriptionGroup = SelectedSubscriptionGroup! with
        {
            Owners = ImmutableList.Create<User>([.. subscriptionGroupOwners])
        };

        IsLoadingOwners = false;
    }

    /// <summary>
    /// First page only, with pinned groups loaded first so they can be excluded.
    /// </summary>
    private async Task LoadInitialGroupsAsync()
    {
        await GetPinnedSubscriptionGroupsAsync();
        await GetSubscriptionGroupsAsync();
    }

    /// <summary>
    /// With the feature flag on, it searches for the document with this VersionId and opens its Url
    /// in a new tab, or shows the not-found page when the search fails or finds nothing. With the
    /// flag off, it opens the journal, using Guid.Empty when versionId does not parse.
    /// </summary>
    private async Task NavigateToSubscription(string versionId)
    {
        if (FeatureService.IsActivated("navigator-disablejournal"))
        {
            var searchOptions = SearchUtils.CreateEvvitorSearchOptions(TenantId, CompanyId, CultureInfo.CurrentCulture.LCID, 1, 1)
            .AppendFieldFilter("VersionId", [versionId]);
            var searchResult = await SearchApi.GetSearchResultAsync<NavigationElement>(searchOptions);
            if (!searchResult.IsSuccessStatusCode || searchResult.Content is null || searchResult.Content.Values.Count == 0)
            {
                NavigationService!.NavigateToNotFound();
                return;
            }

            var navigationElem = searchResult?.Content?.Values[0].Document!;
            await NavigationService.NavigateToExternal(uri: navigationElem.Url!, newTab: true);
        }
        else
        {
            NavigationService!.NavigateToJournal(Guid.TryParse(versionId, out var version) ? version : Guid.Empty);
        }
    }

    /// <summary>
    /// Compares the new lists in order with the current ones and skips the reload when nothing
    /// changed, including the case of empty input while no filter is set. Empty lists are stored as
    /// null so the filter counts as unset.
    /// </summary>
    private async Task OnAssigneeFilterChangedAsync(Assignees assigneeFilter)
    {
        var newResponsibleIds = assigneeFilter.Responsibles.Select(x => x.UserId.ToString()).ToImmutableList();
        var newAuthorIds = assigneeFilter.Authors.Select(x => x.UserId.ToString()).ToImmutableList();

        // Only update if the lists have actually changed.
        if ((newResponsibleIds.SequenceEqual(CurrentResponsibles ?? Enumerable.Empty<string>()) &&
            newAuthorIds.SequenceEqual(CurrentAuthors ?? Enumerable.Empty<string>()))
            || (!newResponsibleIds.Any() && CurrentResponsibles is null
            && !newAuthorIds.Any() && CurrentAuthors is null))
            return;

        CurrentResponsibles = newResponsibleIds.Any() ? newResponsibleIds : null;
        CurrentAuthors = newAuthorIds.Any() ? newAuthorIds : null;

        await ApplyFiltersAsync(true);
    }

    /// <summary>
    /// Reloads only the first page under the new filter, then selects the first pinned group or
    /// else the first filtered group.
    /// </summary>
    private async Task OnGroupFilterChangedAsync(SubscriptionGroupFilter? groupFilter)
    {
        CurrentGroupFilter = groupFilter;
        await GetSubscriptionGroupsAsync();

        // Select the first element in the filtered group.
        var groupId = PinnedGroups?.FirstOrDefault()?.Id.ToString() ?? Groups?.FirstOrDefault()?.Id.ToString() ?? string.Empty;
        if (groupId is not null)
           SelectGroup(groupId);
    }

    /// <summary>
    /// Ignores a repeated value, so choosing the same sort order does not trigger a reload.
    /// </summary>
    private async Task OnSortOrderChangedAsync(string sortOrder)
    {
        if (sortOrder == CurrentSortOrder)
            return;

        GroupSubscriptionsPageNumber = 1;
        CurrentSortOrder = sortOrder;

        await ApplyFiltersAsync(true);
    }

    /// <summary>
    /// Same no-change check as the sort order handler, then restarts at page 1 with the new text.
    /// </summary>
    private async Task OnTextFilterChangedAsync(string filterText)
    {
        if (filterText == CurrentSearchText)
            return;

        GroupSubscriptionsPageNumber = 1;
        CurrentSearchText = filterText;

        await ApplyFiltersAsync(true);
    }

    /// <summary>
    /// The stored value is a deferred query over the passed set, not a copy. The comparison follows
    /// the set's enumeration order.
    /// </summary>
    private async Task OnTypeFilterChangedAsync(HashSet<TypeOfInformationFilterModel> typeFilters)
    {
        var elementTypeIds = typeFilters.Select(x => x.TypeId);

        // Only update if the lists have actually changed.
        if (elementTypeIds.SequenceEqual(CurrentElementTypes ?? Enumerable.Empty<string>())
            || (!elementTypeIds.Any() && CurrentElementTypes is null))
            return;

        GroupSubscriptionsPageNumber = 1;
        CurrentElementTypes = elementTypeIds.Any() ? elementTypeIds : null;

        await ApplyFiltersAsync(true);
    }

    /// <summary>
    /// Reloads only when either bound differs from the stored one.
    /// </summary>
    private async Task OnValidFromFilterChangedAsync(DateTimeSet validFromFilter)
    {
        if (validFromFilter.LowerBound == CurrentValidFromLower && validFromFilter.UpperBound == CurrentValidFromUpper)
            return;

        GroupSubscriptionsPageNumber = 1;
        CurrentValidFromLower = validFromFilter.LowerBound;
        CurrentValidFromUpper = validFromFilter.UpperBound;

        await ApplyFiltersAsync(true);
    }

    private void OpenAddGroupModal(SubscriptionGroupType type)
    {
        GroupModalType = type;
        IsAddGroupModalOpen = true;
    }

    private void OpenDeleteGroupModal() => IsDeleteGroupModalOpen = true;

    private void OpenEditGroupModal() => IsEditGroupModalOpen = true;

    /// <summary>
    /// The full reload moves the group from Groups into PinnedGroups.
    /// </summary>
    private async Task PinSubscriptionGroupAsync(string subscriptionGroupId)
    {
        await SubscriptionService.PinSubscriptionGroupForUser(CompanyId, TenantId, subscriptionGroupId);
        await LoadAllGroupsAsync();
    }

    /// <summary>
    /// Dispatches only for a different id, so reselecting the current group does not fire the store
    /// callback.
    /// </summary>
    private void SelectGroup(string groupId)
    {
        if (groupId != SelectedSubscriptionGroupId)
            Dispatcher.Dispatch(new SetSelectedSubscriptionGroupIdAction(groupId));
    }

    /// <summary>
    /// Falls back to the first pinned group, then the first group, when the id is not found. If the
    /// store already holds this id, SelectGroup would not dispatch and the callback would not run,
    /// so subscriptions are loaded directly and the current page is kept.
    /// </summary>
    private async Task SelectInitialGroup(string groupId)
    {
        SelectedSubscriptionGroup = PinnedGroups?.Find(x => x.Id.ToString().Equals(groupId, StringComparison.OrdinalIgnoreCase))
            ?? Groups?.Find(x => x.Id.ToString().Equals(groupId, StringComparison.OrdinalIgnoreCase))
            ?? PinnedGroups?.FirstOrDefault()
            ?? Groups?.FirstOrDefault();

        if (SelectedSubscriptionGroup is null)
            return;

        if (SelectedSubscriptionGroup.Id.ToString() == SelectedSubscriptionGroupId)
            await ApplyFiltersAsync(false);
        else
            SelectGroup(SelectedSubscriptionGroup.Id.ToString());
    }

    private Dictionary<string, string> SelectLanguages()
    {
        var languages = GlobalAppState.Value.AvailableCultures;

        // A default ImmutableArray cannot be enumerated, so that case yields an empty dictionary.
        // Keys are culture names and values are names shown in the current UI culture. A duplicate
        // culture name would make ToDictionary throw.
        return !languages.IsDefault ? languages.ToDictionary(language => language.Culture.Name, language => language.GetName(CultureInfo.CurrentUICulture)) : [];
    }

    /// <summary>
    /// Expanding fetches every group from the service. Collapsing only trims the list held in
    /// memory to the first page size, without a request.
    /// </summary>
    private async Task ToggleExpansionAsync(bool isExpanded)
    {
        if (isExpanded)
            await GetAllSubscriptionGroupsAsync();
        else
            Groups = Groups.Take(GROUP_PAGE_SIZE).ToImmutableList();

        IsGroupSideBarExpanded = isExpanded;
    }

    private void ToggleSidebar() => SidebarOpen = !SidebarOpen;

    private async Task UnpinSubscriptionGroupAsync(string subscriptionGroupId)
    {
        await SubscriptionService.UnpinSubscriptionGroupForUser(CompanyId, TenantId, subscriptionGroupId);
        await LoadAllGroupsAsync();
    }

    /// <summary>
    /// Only non-empty change lists are sent; empty ones are sent as null. Afterwards all groups are
    /// reloaded and the current group is resolved again from page 1, so changed titles or filter
    /// clauses show up.
    /// </summary>
    private async Task UpdateSubscriptionGroup((SubscriptionGroup Group, SubscriptionGroupUserChanges UserChanges) groupChanges)
    {
        var groupDto = groupChanges.Group.ToDto();
        var userChanges = groupChanges.UserChanges;

        var patchDto = new UpdateSubscriptionGroupRequest.PatchSubscriptionGroupDto
        {
            Titles = groupDto.Titles,
            FilterClauses = groupDto.FilterClauses,
            AddedOwnerIds = userChanges.OwnerChanges.NewlyAddedUsers.Count > 0 ? userChanges.OwnerChanges.NewlyAddedUsers.Select(x => x.Id).ToImmutableList() : null,
            RemovedOwnerIds = userChanges.OwnerChanges.RemovedUserIds.Count > 0 ? userChanges.OwnerChanges.RemovedUserIds : null,
            AddedUserIds = userChanges.MemberChanges.NewlyAddedUsers.Count > 0 ? userChanges.MemberChanges.NewlyAddedUsers.Select(x => x.Id).ToImmutableList() : null,
            RemovedUserIds = userChanges.MemberChanges.RemovedUserIds.Count > 0 ? userChanges.MemberChanges.RemovedUserIds : null,
        };

        var dto = new UpdateSubscriptionGroupRequest
        {
            CompanyId = CompanyId,
            TenantId = TenantId,
            GroupId = groupDto.Id,
            PatchDto = patchDto
        };
         
        await SubscriptionService.UpdateSubscriptionGroup(dto);

        // Update the current collection.
        await LoadAllGroupsAsync();
        await ChangeOrResetCurrentGroup(true, SelectedSubscriptionGroupId);
    }

    /// <summary>
    /// Backing fields for the loading properties whose setters trigger a render.
    /// </summary>
    private bool _isLoadingOwners;
    private bool _isLoadingSubscriptions;
}
