/*
 * A Blazor sidebar that lists subscription groups and turns user actions into callbacks to its
 * parent. It keeps its own filter state: the chosen ownerships, the chosen group types and the
 * search text. After each change it rebuilds a SubscriptionGroupFilter record from all three and
 * raises OnGroupFilterChanged. Selecting, pinning and unpinning a group, opening the add-group
 * modal and expansion changes are passed on as callbacks, with Guid ids turned into strings. After
 * any render where a group is selected, it asks JavaScript to scroll the list to that group.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using System.Collections.Immutable;
using UserDto = Evvitor.App.Navigator.Models.DataTransferObjects.UserDto;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public partial class GroupSidebarComponent : ComponentBase
{
    /// <summary>
    /// CSS class strings for the rows. The selected and unselected pairs differ only in text colour
    /// and font weight, so only those change when the selection changes.
    /// </summary>
    private const string BLUE_LINE_ADDITIONAL_CSS = "pl-3 border-l-4 border-blue-600";
    private const string ICON_CSS_GROUP_SHARED_BY_ME = "fak fa-fw fa-evvitor-folder-shared-with-others";
    private const string ICON_CSS_GROUP_SHARED_WITH_ME = "fak fa-fw fa-evvitor-folder-shared ";
    private const string ICON_CSS_MYGROUP = "fak fa-fw fa-evvitor-folder";
    private const string ICON_CSS_SELECTED_GROUP = "text-trueGray-800 -translate-y-px";
    private const string ICON_CSS_UNSELECTED_GROUP = "text-trueGray-400 -translate-y-px";
    private const string PARAGRAPH_CSS_SELECTED_GROUP = "truncate font-semibold text-sm text-trueGray-800";
    private const string PARAGRAPH_CSS_UNSELECTED_GROUP = "truncate font-medium text-sm text-trueGray-500";

    // ===== SERVICES

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject]
    private IFeatureService FeatureService { get; init; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    // ===== PARAMETERS

    [Parameter]
    public string CompanyId { get; init; }

    [Parameter]
    public bool IsExpanded { get; init; }

    [Parameter]
    public int MaxCollapsedGroupCount { get; init; }

    [Parameter]
    public string TenantId { get; init; }

    [Parameter]
    public int TotalGroupCount { get; init; }

    [Parameter]
    public EventCallback<bool> OnChangeExpansion { get; init; }

    [Parameter]
    public EventCallback<SubscriptionGroupFilter> OnGroupFilterChanged { get; init; }

    [Parameter]
    public EventCallback<string> OnGroupPin { get; init; }

    [Parameter]
    public EventCallback<string> OnGroupUnpin { get; init; }

    [Parameter]
    public EventCallback<SubscriptionGroupType> OnOpenAddGroupModal { get; init; }

    [Parameter]
    public EventCallback<string> OnSelectGroup { get; init; }

    [Parameter]
    public EventCallback<bool> OnToggleSidebar { get; init; }

    [Parameter]
    public ImmutableList<SubscriptionGroup> PinnedSubscriptionGroups { get; init; } = ImmutableList<SubscriptionGroup>.Empty;

    [Parameter]
    public string SelectedGroupId { get; init; }

    [Parameter]
    public ImmutableList<SubscriptionGroup> SubscriptionGroups { get; set; }

    [Parameter]
    public UserDto UserInfo { get; init; }

    // ===== PROPERTIES

    public bool CanSelectDynamicGroup => FeatureService.IsActivated("navigator-enableadvancedsubscriptionservice");

    /// <summary>
    /// Holds null rather than blank text, because ChangeGroupTextFilterAsync maps whitespace-only
    /// input to null and ResetGroupFiltersAsync clears it to null.
    /// </summary>
    public string SearchTextInternal { get; set; }

    /// <summary>
    /// Used by parent components to toggle sidebar
    /// </summary>
    [Parameter]
    public bool SidebarOpen { get; set; } = true;

    /// <summary>
    /// Starts as a default record. Each filter change replaces it with a copy whose Ownerships,
    /// SearchText and Types come from the three internal fields, and `with` carries any other
    /// properties of the record over unchanged.
    /// </summary>
    public SubscriptionGroupFilter SubscriptionGroupFilterInternal { get; set; } = new();

    /// <summary>
    /// Keeps ownerships in the order they were activated. ImmutableList.Add does not check for
    /// duplicates, so activating the same value twice gives two entries, and Remove drops only the
    /// first match.
    /// </summary>
    public ImmutableList<SubscriptionGroupOwnership> SubscriptionGroupOwnershipInternal { get; set; } = ImmutableList<SubscriptionGroupOwnership>.Empty;

    public ImmutableList<SubscriptionGroupType> SubscriptionGroupTypeInternal { get; set; } = ImmutableList<SubscriptionGroupType>.Empty;

    /// <summary>
    /// True only when there are more groups than the collapsed limit. For example, 12 total with a
    /// limit of 8 gives true, while 8 and 8 gives false.
    /// </summary>
    private bool ToggleShowMoreShowLessButton => TotalGroupCount > MaxCollapsedGroupCount;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not only the first, so the list scrolls back to the selected
        // group each time the component re-renders while an id is set.
        if (!string.IsNullOrEmpty(SelectedGroupId))
        {
            // InvokeVoidAsync resolves the function name against the browser's window object and
            // throws a JSException if no such function exists.
            await JSRuntime.InvokeVoidAsync("scrollListToSelectedItem", SelectedGroupId);
        }
    }

    // ===== METHODS

    private async Task ChangeExpansionAsync(bool isExpanded)
    {
        await OnChangeExpansion.InvokeAsync(isExpanded);
    }

    /// <summary>
    /// Adds or removes one ownership, then rebuilds the whole filter from all three internal fields
    /// so that the existing text and type criteria stay in it.
    /// </summary>
    private async Task ChangeGroupOwnershipFilterAsync(SubscriptionGroupOwnership ownership, bool isActivated)
    {
        if (isActivated)
        {
            SubscriptionGroupOwnershipInternal = SubscriptionGroupOwnershipInternal.Add(ownership);
            SubscriptionGroupFilterInternal = SubscriptionGroupFilterInternal with { Ownerships = SubscriptionGroupOwnershipInternal, SearchText = SearchTextInternal, Types = SubscriptionGroupTypeInternal };
        }
        else
        {
            SubscriptionGroupOwnershipInternal = SubscriptionGroupOwnershipInternal.Remove(ownership);
            SubscriptionGroupFilterInternal = SubscriptionGroupFilterInternal with { Ownerships = SubscriptionGroupOwnershipInternal, SearchText = SearchTextInternal, Types = SubscriptionGroupTypeInternal };
        }

        // The callback receives the combined filter, not just the ownership that changed.
        await OnGroupFilterChanged.InvokeAsync(SubscriptionGroupFilterInternal);
    }

    private async Task ChangeGroupTextFilterAsync(string searchText)
    {
        // Whitespace-only input such as "   " becomes null, so the filter that is sent has no
        // search text instead of blank text.
        if (string.IsNullOrWhiteSpace(searchText))
        {
            SearchTextInternal = null;
        }
        else
        {
            SearchTextInternal = searchText;
        }

        SubscriptionGroupFilterInternal = SubscriptionGroupFilterInternal with { Ownerships = SubscriptionGroupOwnershipInternal, SearchText = SearchTextInternal, Types = SubscriptionGroupTypeInternal };

        await OnGroupFilterChanged.InvokeAsync(SubscriptionGroupFilterInternal);
    }

    /// <summary>
    /// Works like the ownership filter: it updates the type list, rebuilds the full filter and then
    /// raises the callback.
    /// </summary>
    private async Task ChangeGroupTypeFilterAsync(SubscriptionGroupType type, bool isActivated)
    {
        if (isActivated)
        {
            SubscriptionGroupTypeInternal = SubscriptionGroupTypeInternal.Add(type);
            SubscriptionGroupFilterInternal = SubscriptionGroupFilterInternal with { Ownerships = SubscriptionGroupOwnershipInternal, SearchText = SearchTextInternal, Types = SubscriptionGroupTypeInternal };
        }
        else
        {
            SubscriptionGroupTypeInternal = SubscriptionGroupTypeInternal.Remove(type);
            SubscriptionGroupFilterInternal = SubscriptionGroupFilterInternal with { Ownerships = SubscriptionGroupOwnershipInternal, SearchText = SearchTextInternal, Types = SubscriptionGroupTypeInternal };
        }

        await OnGroupFilterChanged.InvokeAsync(SubscriptionGroupFilterInternal);
    }

    private async Task OpenAddGroupModalAsync(SubscriptionGroupType type)
    {
        await OnOpenAddGroupModal.InvokeAsync(type);
    }

    private async Task PinSubscriptionGroupAsync(Guid subscriptionGroupId)
    {
        // The default Guid format is lowercase with hyphens, for example
        // 3f2504e0-4f89-11d3-9a0c-0305e82c3301, and the parent receives the id in that form.
        await OnGroupPin.InvokeAsync(subscriptionGroupId.ToString());
    }

    private async Task ResetGroupFiltersAsync()
    {
        SubscriptionGroupTypeInternal = ImmutableList<SubscriptionGroupType>.Empty;
        SubscriptionGroupOwnershipInternal = ImmutableList<SubscriptionGroupOwnership>.Empty;
        SearchTextInternal = null;

        // This passes the cleared copy straight to the callback without storing it in
        // SubscriptionGroupFilterInternal. The next filter change rebuilds the filter from the
        // now-empty fields.
        await OnGroupFilterChanged.InvokeAsync(SubscriptionGroupFilterInternal with
        { Ownerships = SubscriptionGroupOwnershipInternal, SearchText = SearchTextInternal, Types = SubscriptionGroupTypeInternal });
    }

    private async Task SelectGroupAsync(Guid groupId)
    {
        await OnSelectGroup.InvokeAsync(groupId.ToString());
    }

    private async Task ToggleExpansionAsync()
    {
        // The component does not change IsExpanded itself. The toggle takes effect only when the
        // parent passes the new value back in.
        await ChangeExpansionAsync(!IsExpanded);
    }

    private async Task ToggleSidebarAsync()
    {
        // Unlike expansion, the open state is flipped locally before the parent is told. If the
        // parent later sets SidebarOpen, that value overwrites the local one.
        SidebarOpen = !SidebarOpen;
        await OnToggleSidebar.InvokeAsync(SidebarOpen);
    }

    private async Task UnpinSubscriptionGroupAsync(Guid subscriptionGroupId)
    {
        await OnGroupUnpin.InvokeAsync(subscriptionGroupId.ToString());
    }
}
