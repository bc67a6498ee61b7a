/*
 * Blazor modal for creating or editing a subscription group. It keeps a working copy of the group
 * in EditSubscriptionGroup. The user edits per-language titles, dynamic filter clauses, and
 * pending owner and member changes, and on save the copy and the collected
 * SubscriptionGroupUserChanges go to the parent through OnSubmit. OnParametersSetAsync seeds the
 * copy once: a new group of GroupType, or Group enriched with filters and a first page of owners
 * and users from ISubscriptionService. BuildRenderTree uses several boolean sheet flags to choose
 * between the owners sheet, the users sheet, the filter-element picker and the main form. Every
 * edit replaces the group record with a `with` copy, and user changes are tracked apart from the
 * group's Owners and Users lists.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.InfiniteScrolling;
using Evvitor.Base.Components;
using User = Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models.User;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class GroupModalComponent : ComponentBase
{
    /// <summary>
    /// Upper bound on OR-clauses in a dynamic group. It is enforced only by
    /// RenderDynamicGroupFilters, which hides the row for starting a new clause once
    /// FilterClauses.Count reaches 5.
    /// </summary>
    private const int MAX_FILTERCLAUSES = 5;
    /// <summary>
    /// Upper bound on AND-ed elements in one clause. The clause's add button is hidden once the
    /// clause holds 5 elements, so a clause with 4 still shows it.
    /// </summary>
    private const int MAX_FILTERELEMENTS_PER_FILTERCLAUSE = 5;
    /// <summary>
    /// RenderUserSections shows the "show all" button when the loaded Owners or Users list holds
    /// more than this many entries. Seven loaded entries show it; six do not.
    /// </summary>
    private const int MAX_USER_DISPLAY_COUNT = 6;
    /// <summary>
    /// Cap on the owner or member tags rendered inline. It is applied with Take after newly added
    /// users are merged with the loaded ones.
    /// </summary>
    private const int NUMBER_OF_USERTAGS_DISPLAYED = 6;
    /// <summary>
    /// Page size for the infinite-scrolling providers. LoadMoreOwners and LoadMoreUsers turn a
    /// start index into a 1-based page with it, for example StartIndex 40 gives 40 / 20 + 1 = page
    /// 3.
    /// </summary>
    private const int USER_OVERVIEW_PAGESIZE = 20;

    /// <summary>
    /// Index of the clause that the filter-element picker adds to. A value equal to
    /// FilterClauses.Count means "append a new clause". OpenFilterElementsSheet sets it before the
    /// picker opens.
    /// </summary>
    private int _currentFilterClauseIndex;

    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Null means add mode. The dialog title, the seeding of EditSubscriptionGroup and the extra
    /// loading in OnParametersSetAsync all branch on it, even though the property is declared
    /// non-nullable.
    /// </summary>
    [Parameter]
    public SubscriptionGroup Group { get; init; } = null!;

    [Parameter]
    public ImmutableArray<UiElement> FilterElements { get; init; } = ImmutableArray<UiElement>.Empty;

    /// <summary>
    /// Type given to a newly created group. RenderDynamicGroupFilters and BuildRenderTree test this
    /// parameter, not EditSubscriptionGroup.Type, to decide whether filter clauses are shown.
    /// </summary>
    [Parameter]
    public SubscriptionGroupType GroupType { get; init; }

    [Inject]
    private IStringLocalizer<SharedResources> _Localizer { get; set; } = default!;

    [Inject]
    private INavigationService? NavigationService { get; set; }

    /// <summary>
    /// Invoked by the X button, by Cancel (through CloseAsync) and before OnSubmit in SubmitAsync.
    /// </summary>
    [Parameter]
    public EventCallback OnClose { get; init; }

    /// <summary>
    /// Receives the edited group and the pending owner and member changes as one tuple. The group's
    /// own Owners and Users lists are not updated with those changes here.
    /// </summary>
    [Parameter]
    public EventCallback<(SubscriptionGroup group, SubscriptionGroupUserChanges userChanges)> OnSubmit { get; init; }

    [Inject]
    private ISubscriptionService SubscriptionService { get; init; } = null!;

    [Inject]
    private IFeatureService FeatureService { get; init; } = null!;

    /// <summary>
    /// Each key is the language used as the key into EditSubscriptionGroup.Titles and as the suffix
    /// of the input id. Each value is the display text appended to the title label. One input is
    /// rendered per entry.
    /// </summary>
    [Parameter]
    public Dictionary<string, string> Languages { get; init; } = new();

    [Inject]
    private IState<GlobalState> GlobalAppState { get; init; } = null!;

    [Inject]
    private IState<SubscriptionState> SubscriptionState { get; init; } = null!;

    /// <summary>
    /// Working copy that all edits go to. It stays null until the first OnParametersSetAsync. Once
    /// set, later parameter updates do not reseed it, so user edits survive parent re-renders.
    /// </summary>
    private SubscriptionGroup? EditSubscriptionGroup { get; set; }
    /// <summary>
    /// True when a user sheet was opened through an "add" button rather than "edit". It is passed
    /// to UsersSheetComponent and makes GetDialogTitle pick the Add titles over the Edit titles.
    /// </summary>
    private bool FilterUsersSheetEnabled { get; set; }

    /// <summary>
    /// Filter element types come from the Fluxor SubscriptionState on each access. They are handed
    /// to the filter-element picker.
    /// </summary>
    private ImmutableArray<ConsolidatedType> FilterElementTypes => SubscriptionState.Value.DynamicGroupFilterTypes;
    /// <summary>
    /// Evaluated on each access. When false, the user buttons are disabled, dynamic filters are
    /// hidden, the missing-subscription alert is shown and the user section is dimmed.
    /// </summary>
    private bool IsAdvancedFeatureEnabled => FeatureService.IsActivated("navigator-enableadvancedsubscriptionservice");

    private bool IsFilterElementsSheetVisible { get; set; }

    private int OwnerCount { get; set; }
    private bool OwnersOverviewSheetEnabled { get; set; }
    private string? OwnersSearchText { get; set; }
    /// <summary>
    /// True while any sheet is open. RenderHeader then shows a back button wired to ResetView in
    /// place of the title and group-type label.
    /// </summary>
    private bool ShowBackButton => StaticSheetEnabled || UsersOverviewSheetEnabled || OwnersOverviewSheetEnabled || IsFilterElementsSheetVisible;

    private bool StaticSheetEnabled { get; set; }

    /// <summary>
    /// Pending owner and member additions and removals. Each add or remove replaces the record with
    /// a `with` copy, and the current value is sent with OnSubmit.
    /// </summary>
    private SubscriptionGroupUserChanges SubscriptionGroupUserChanges { get; set; } = new();

    private string Title { get; set; } = string.Empty;

    private string? UsersSearchText { get; set; }

    private bool UsersOverviewSheetEnabled { get; set; }

    /// <summary>
    /// Read from global state on every access, so service calls always use the current tenant and
    /// company.
    /// </summary>
    private string TenantId => GlobalAppState.Value.TenantId;
    private string CompanyId => GlobalAppState.Value.CurrentCompany.Id;

    /// <summary>
    /// Dims the user section and shows a not-allowed cursor when the advanced feature is off.
    /// </summary>
    private string DetermineUserContainerStyle => IsAdvancedFeatureEnabled ? "mt-6" : "opacity-50 mt-2 cursor-not-allowed";

    /// <summary>
    /// Runs on every parameter update. Seeding happens only while EditSubscriptionGroup is null.
    /// The owner-count query runs on every call, asks for page 1 with page size 1 and keeps only
    /// TotalCount. That count is later passed to the owners sheet.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Recomputed on each call, so the title follows Group even after the working copy has been
        // seeded.
        Title = Group == null ? _Localizer["GroupModalComponent_AddGroup"] : _Localizer["GroupModalComponent_EditGroup"];

        // Guards against overwriting edits made since the first seeding.
        if (EditSubscriptionGroup == null)
        {
            if (Group == null)
            {
                EditSubscriptionGroup = new SubscriptionGroup { Type = GroupType };
            }
            else
            {
                EditSubscriptionGroup = Group;
                // Only existing groups load stored filters, owners and users. A new group starts
                // with whatever defaults SubscriptionGroup gives it.
                await LoadExtendedInformationAndEnrichViewModel();
            }
        }

        // Skips the owner-count call when the company or tenant id is blank. OwnerCount then keeps
        // its previous value, initially 0.
        if (!string.IsNullOrWhiteSpace(CompanyId) && !string.IsNullOrWhiteSpace(TenantId) && EditSubscriptionGroup != null)
        {
            var ownerCollection = await SubscriptionService.GetSubscriptionGroupOwners(
                CompanyId,
                TenantId,
                EditSubscriptionGroup.Id.ToString(),
                null,
                1,
                1);
            // A missing response counts as one owner rather than zero.
            OwnerCount = ownerCollection?.TotalCount ?? 1;
        }
    }

    /// <summary>
    /// Selection handler of the filter-element picker. With no clauses, or with the index equal to
    /// Count, it appends a new clause holding only the element; otherwise it adds the element to
    /// the chosen clause. Example: two clauses and index 2. The first pick appends clause [a] and
    /// Count becomes 3. A second pick now finds index 2 below Count, so b joins that clause, giving
    /// [a, b].
    /// </summary>
    private void AddFilterElementToFilterClause(UiElement element)
    {
        if (!EditSubscriptionGroup.FilterClauses.Any() || _currentFilterClauseIndex == EditSubscriptionGroup.FilterClauses.Count)
        {
            EditSubscriptionGroup = EditSubscriptionGroup with
            {
                FilterClauses = EditSubscriptionGroup.FilterClauses.Add(ImmutableList.Create(element)),
            };
            return;
        }

        EditSubscriptionGroup = EditSubscriptionGroup with
        {
            FilterClauses = EditSubscriptionGroup.FilterClauses.SetItem(
                _currentFilterClauseIndex,
                EditSubscriptionGroup.FilterClauses[_currentFilterClauseIndex].Add(element)),
        };
    }

    /// <summary>
    /// Records owners as pending additions in OwnerChanges. EditSubscriptionGroup.Owners is left
    /// unchanged; the tags show the addition with a "* " prefix.
    /// </summary>
    private void AddOwnersToGroup(ImmutableList<User> owners)
    {
        this.SubscriptionGroupUserChanges = this.SubscriptionGroupUserChanges with
        {
            OwnerChanges = SubscriptionGroupUserChanges.OwnerChanges.AddUsers(owners),
        };
    }

    /// <summary>
    /// Records members as pending additions in MemberChanges. EditSubscriptionGroup.Users is left
    /// unchanged.
    /// </summary>
    private void AddUsersToGroup(ImmutableList<User> users)
    {
        this.SubscriptionGroupUserChanges = this.SubscriptionGroupUserChanges with
        {
            MemberChanges = SubscriptionGroupUserChanges.MemberChanges.AddUsers(users),
        };
    }

    /// <summary>
    /// Save is allowed once at least one language has a non-blank title. A null working copy yields
    /// false.
    /// </summary>
    private bool CanSubmit()
    {
        return EditSubscriptionGroup?.Titles.Any(x => !string.IsNullOrWhiteSpace(x.Value)) ?? false;
    }

    /// <summary>
    /// Notifies the parent first, then replaces the working copy with an empty group. Because the
    /// field is then non-null, OnParametersSetAsync will not reseed it from Group on this component
    /// instance.
    /// </summary>
    private async Task CloseAsync()
    {
        await OnClose.InvokeAsync();
        EditSubscriptionGroup = new SubscriptionGroup();
    }

    /// <summary>
    /// Leaves the owners sheet, clears its search text and leaves add mode, so the next opening
    /// starts clean.
    /// </summary>
    private void CloseOwnersSheet()
    {
        this.OwnersOverviewSheetEnabled = false;
        this.OwnersSearchText = string.Empty;
        this.FilterUsersSheetEnabled = false;
    }

    /// <summary>
    /// Same as CloseOwnersSheet, but for the members sheet.
    /// </summary>
    private void CloseUsersSheet()
    {
        this.UsersOverviewSheetEnabled = false;
        this.UsersSearchText = string.Empty;
        this.FilterUsersSheetEnabled = false;
    }

    /// <summary>
    /// Elements already in the clause being edited, passed to the picker. When the index equals
    /// Count, ElementAtOrDefault returns null for the missing list and the result is an empty
    /// array.
    /// </summary>
    private ImmutableArray<UiElement> GetCurrentFilterClauseFilterTypes() =>
        EditSubscriptionGroup?.FilterClauses.ElementAtOrDefault(_currentFilterClauseIndex)?.ToImmutableArray() ?? ImmutableArray<UiElement>.Empty;

    /// <summary>
    /// Checks run in priority order. The filter picker or the static sheet wins, then add mode for
    /// users, then for owners, then edit mode. For example, users sheet plus
    /// FilterUsersSheetEnabled gives the AddMember text. Null means the main form is showing, and
    /// RenderTitleSection then renders the title inputs.
    /// </summary>
    private string? GetDialogTitle()
    {
        if (StaticSheetEnabled || IsFilterElementsSheetVisible)
        {
            return this._Localizer["GroupModalComponent_SearchFilter"];
        }
        else if (UsersOverviewSheetEnabled && FilterUsersSheetEnabled)
        {
            return this._Localizer["GroupModalComponent_AddMember"];
        }
        else if (OwnersOverviewSheetEnabled && FilterUsersSheetEnabled)
        {
            return this._Localizer["GroupModalComponent_AddOwner"];
        }
        else if (UsersOverviewSheetEnabled)
        {
            return this._Localizer["GroupModalComponent_EditMember"];
        }
        else if (OwnersOverviewSheetEnabled)
        {
            return this._Localizer["GroupModalComponent_EditOwner"];
        }

        return null;
    }

    /// <summary>
    /// Value for a language's title input. A missing key or a null working copy gives an empty
    /// string, so the input renders blank.
    /// </summary>
    private string GetSubscriptionGroupTitle(string language)
    {
        string? value = default;
        var success = EditSubscriptionGroup?.Titles.TryGetValue(language, out value) ?? false;

        if (!success)
        {
            return string.Empty;
        }
        else
        {
            return value!;
        }
    }

    /// <summary>
    /// Fetches stored filter clauses only for dynamic groups, in the current UI culture's name. It
    /// also fetches page 1 of owners and users. Null responses become empty lists, so later code
    /// can read Count and index without null checks.
    /// </summary>
    private async Task LoadExtendedInformationAndEnrichViewModel()
    {
        ImmutableList<ImmutableList<UiElement>> filters = ImmutableList.Create<ImmutableList<UiElement>>();
        if (EditSubscriptionGroup.Type == SubscriptionGroupType.Dynamic)
        {
            filters = await SubscriptionService.GetSubscriptionGroupFilters(
                CompanyId,
                TenantId,
                EditSubscriptionGroup.Id.ToString(),
                System.Globalization.CultureInfo.CurrentCulture.Name);
        }

        // A page size of 7 is one more than MAX_USER_DISPLAY_COUNT, so the Count > 6 test in
        // RenderUserSections can tell that more entries exist beyond the shown tags.
        var ownerCollection = await SubscriptionService.GetSubscriptionGroupOwners(CompanyId, TenantId, EditSubscriptionGroup.Id.ToString(), null, 7, 1);
        var userCollection = await SubscriptionService.GetSubscriptionGroupUsers(CompanyId, TenantId, EditSubscriptionGroup.Id.ToString(), null, 7, 1);

        EditSubscriptionGroup = EditSubscriptionGroup with
        {
            FilterClauses = filters ?? ImmutableList<ImmutableList<UiElement>>.Empty,
            Owners = ownerCollection?.Values ?? ImmutableList<User>.Empty,
            Users = userCollection?.Values ?? ImmutableList<User>.Empty,
        };
    }

    /// <summary>
    /// Items provider for the owners sheet. It returns an empty collection for a group without an
    /// Id or for a negative start index. Integer division maps any start index into its page:
    /// StartIndex 25 gives 25 / 20 + 1 = page 2. The current OwnersSearchText filters the query,
    /// and a null response becomes an empty collection.
    /// </summary>
    private async Task<ValueCollection<User>> LoadMoreOwners(InfiniteScrollingItemsProviderRequest request)
    {
        if (EditSubscriptionGroup.Id == Guid.Empty || request.StartIndex < 0)
        {
            return new ValueCollection<User>();
        }

        var pageFromMouseScroll = (request.StartIndex / USER_OVERVIEW_PAGESIZE) + 1;

        var ownerCollection = await SubscriptionService.GetSubscriptionGroupOwners(CompanyId, TenantId, EditSubscriptionGroup.Id.ToString(), OwnersSearchText, USER_OVERVIEW_PAGESIZE, pageFromMouseScroll);
        if (ownerCollection == null)
        {
            return new ValueCollection<User>();
        }

        return ownerCollection;
    }

    /// <summary>
    /// Items provider for the members sheet. It works like LoadMoreOwners but uses
    /// GetSubscriptionGroupUsers and UsersSearchText.
    /// </summary>
    private async Task<ValueCollection<User>> LoadMoreUsers(InfiniteScrollingItemsProviderRequest request)
    {
        if (EditSubscriptionGroup.Id == Guid.Empty || request.StartIndex < 0)
        {
            return new ValueCollection<User>();
        }

        var pageFromMouseScroll = (request.StartIndex / USER_OVERVIEW_PAGESIZE) + 1;

        var userCollection = await SubscriptionService.GetSubscriptionGroupUsers(CompanyId, TenantId, EditSubscriptionGroup.Id.ToString(), UsersSearchText, USER_OVERVIEW_PAGESIZE, pageFromMouseScroll);
        if (userCollection == null)
        {
            return new ValueCollection<User>();
        }

        return userCollection;
    }

    /// <summary>
    /// Toggles the owners sheet rather than only opening it. It clears the search and turns on add
    /// mode, which sets the AddOwner title and is passed to the sheet.
    /// </summary>
    private void OpenAddOwnersSheet()
    {
        OwnersOverviewSheetEnabled = !OwnersOverviewSheetEnabled;
        OwnersSearchText = string.Empty;
        FilterUsersSheetEnabled = true;
    }

    /// <summary>
    /// Members counterpart of OpenAddOwnersSheet: toggles the sheet, clears the search and turns on
    /// add mode.
    /// </summary>
    private void OpenAddUsersSheet()
    {
        UsersOverviewSheetEnabled = !UsersOverviewSheetEnabled;
        UsersSearchText = string.Empty;
        FilterUsersSheetEnabled = true;
    }

    /// <summary>
    /// The index has to be set before the toggle so the picker's next render gets the right
    /// clause's elements and its selection goes to that clause.
    /// </summary>
    private void OpenFilterElementsSheet(int filterClauseIndex)
    {
        _currentFilterClauseIndex = filterClauseIndex;
        this.ToggleFilterElementsSheet();
    }

    /// <summary>
    /// Stored only. LoadMoreOwners reads it on the next page request.
    /// </summary>
    private void OwnersSearchTextChanged(string text)
    {
        this.OwnersSearchText = text;
    }

    /// <summary>
    /// Deletes the whole clause. Later clauses shift down one index, and a clause that was second
    /// becomes first and relabelled "Includes". StateHasChanged requests a re-render explicitly.
    /// </summary>
    private void RemoveAllFiltersFromFilterClause(int filterClauseIndex)
    {
        EditSubscriptionGroup = EditSubscriptionGroup with
        {
            FilterClauses = EditSubscriptionGroup.FilterClauses.RemoveAt(filterClauseIndex),
        };
        StateHasChanged();
    }

    /// <summary>
    /// ImmutableList.Remove drops the first element equal to the given one. If that empties the
    /// clause, the clause itself is removed so no empty clause remains: removing a from [a] at
    /// index 0 deletes clause 0, and clause 1 moves to 0.
    /// </summary>
    private void RemoveFilterElementFromFilterClause(int filterClauseIndex, UiElement element)
    {
        ImmutableList<UiElement> filterElements = EditSubscriptionGroup.FilterClauses[filterClauseIndex].Remove(element);
        ImmutableList<ImmutableList<UiElement>> newFilterClauses = filterElements.Count == 0
            ? EditSubscriptionGroup.FilterClauses.RemoveAt(filterClauseIndex)
            : EditSubscriptionGroup.FilterClauses.SetItem(filterClauseIndex, filterElements);
        EditSubscriptionGroup = EditSubscriptionGroup with { FilterClauses = newFilterClauses };
    }

    /// <summary>
    /// Records pending owner removals by identifier string. The matching tags are then struck
    /// through.
    /// </summary>
    private void RemoveOwnersFromGroup(ImmutableList<string> owners)
    {
        this.SubscriptionGroupUserChanges = this.SubscriptionGroupUserChanges with
        {
            OwnerChanges = SubscriptionGroupUserChanges.OwnerChanges.RemoveUsers(owners),
        };
    }

    /// <summary>
    /// Records pending member removals by identifier string.
    /// </summary>
    private void RemoveUsersFromGroup(ImmutableList<string> users)
    {
        this.SubscriptionGroupUserChanges = this.SubscriptionGroupUserChanges with
        {
            MemberChanges = SubscriptionGroupUserChanges.MemberChanges.RemoveUsers(users),
        };
    }

    /// <summary>
    /// Back-button handler. Clears both search texts and every sheet flag, which returns the body
    /// to the main form without touching the working copy or the pending user changes.
    /// </summary>
    private void ResetView()
    {
        OwnersSearchText = string.Empty;
        UsersSearchText = string.Empty;
        StaticSheetEnabled = false;
        OwnersOverviewSheetEnabled = false;
        UsersOverviewSheetEnabled = false;
        FilterUsersSheetEnabled = false;
        IsFilterElementsSheetVisible = false;
    }

    /// <summary>
    /// A blank or null value, which `e.Value as string` can produce, removes the language key
    /// instead of storing whitespace. This keeps CanSubmit based only on real titles.
    /// </summary>
    private void SetSubscriptionGroupTitle(string language, string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            EditSubscriptionGroup = EditSubscriptionGroup with
            {
                Titles = EditSubscriptionGroup.Titles.Remove(language),
            };
            return;
        }

        EditSubscriptionGroup = EditSubscriptionGroup with
        {
            Titles = EditSubscriptionGroup.Titles.SetItem(language, value),
        };
    }

    /// <summary>
    /// The parent's close callback runs before OnSubmit receives the working copy and the user
    /// changes. Unlike CloseAsync, this path does not reset the working copy.
    /// </summary>
    private async Task SubmitAsync()
    {
        await OnClose.InvokeAsync();
        await OnSubmit.InvokeAsync((EditSubscriptionGroup, SubscriptionGroupUserChanges));
    }

    /// <summary>
    /// Used by both the "edit" and "show all" owner buttons. It leaves FilterUsersSheetEnabled as
    /// it is, so the sheet opens in edit mode after a normal close.
    /// </summary>
    private void ToggleEditOwnersSheet()
    {
        this.OwnersOverviewSheetEnabled = !OwnersOverviewSheetEnabled;
    }

    /// <summary>
    /// Members counterpart of ToggleEditOwnersSheet.
    /// </summary>
    private void ToggleEditUsersSheet()
    {
        this.UsersOverviewSheetEnabled = !UsersOverviewSheetEnabled;
    }

    /// <summary>
    /// Also passed to the picker as OnToggle. Its bool payload is ignored and the flag simply
    /// flips.
    /// </summary>
    private void ToggleFilterElementsSheet()
    {
        IsFilterElementsSheetVisible = !IsFilterElementsSheetVisible;
    }

    private void UsersSearchTextChanged(string text)
    {
        this.UsersSearchText = text;
    }

    /// <summary>
    /// Sequence numbers are fixed per call site, including inside loops, so Blazor's diffing can
    /// match nodes between renders. Renumbering or sharing them breaks the diff. The body branch
    /// chooses one of the sheets or the main form. The five closing calls at the end match the four
    /// wrapper divs opened here and the div opened under sequence 55.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");
        // Static backdrop layer behind the dialog.
        builder.AddMarkupContent(5, "<div class=\"fixed z-[9] inset-0 bg-black bg-opacity-25 transition-opacity\"></div>\r\n    ");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "fixed z-10 inset-0");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "flex items-end sm:items-start justify-center h-screen p-4 pt-20 text-center overflow-hidden");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "relative bg-white rounded-lg px-4 pt-3 pb-4 text-left overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full shadow-xl transform transition-all w-full sm:max-w-lg md:max-w-2xl sm:p-6 sm:pt-3 max-h-[90%]");

        RenderHeader(builder);
        RenderTitleSection(builder);

        builder.AddMarkupContent(54, "<div class=\"mt-3 h-px bg-trueGray-200 -mx-4 sm:-mx-6\"></div>\r\n                ");
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "relative");

        // The owners sheet wins over the users sheet, which wins over the filter picker. The main
        // form renders only when no sheet is open.
        if (OwnersOverviewSheetEnabled)
        {
            RenderOwnersSheet(builder);
        }
        else if (UsersOverviewSheetEnabled)
        {
            RenderUsersSheet(builder);
        }
        else
        {
            if (IsFilterElementsSheetVisible)
            {
                RenderFilterElementsSheet(builder);
            }
            else
            {
                // Filter clauses need both a dynamic group type and the advanced feature.
                if (GroupType == SubscriptionGroupType.Dynamic && IsAdvancedFeatureEnabled)
                {
                    RenderDynamicGroupFilters(builder);
                }

                if (!IsAdvancedFeatureEnabled)
                {
                    RenderMissingSubscriptionAlert(builder);
                }

                RenderUserSections(builder);
                builder.AddMarkupContent(267, "\r\n                            <div class=\"mt-6 h-px bg-trueGray-200 -mx-4 sm:-mx-6\"></div>");
            }

            // Save and Cancel appear only on the main form. They are hidden while the filter
            // picker or the static sheet flag is on.
            if (!StaticSheetEnabled && !UsersOverviewSheetEnabled && !IsFilterElementsSheetVisible)
            {
                RenderFooter(builder);
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Both branches give their element the id modal-title, which the dialog's aria-labelledby
    /// points at. The X button calls OnClose directly and does not reset the working copy the way
    /// Cancel does.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex items-center justify-between gap-4 " + (ShowBackButton ? "" : "mb-1"));

        if (ShowBackButton)
        {
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "data-id", "ResetView");
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetView));
            builder.AddAttribute(17, "class", "text-sm text-trueGray-500 font-medium");
            builder.AddAttribute(18, "id", "modal-title");
            builder.AddMarkupContent(19, "<i class=\"fas fa-arrow-left\"></i> ");
            builder.OpenElement(20, "span");
            builder.AddContent(21, _Localizer["ModalDialog_Back"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // The group-type label comes from the working copy's Type, while the filter section
            // checks the GroupType parameter.
            var groupTypeLabel = EditSubscriptionGroup!.Type == SubscriptionGroupType.Dynamic
                ? _Localizer["GroupSettings_DynamicGroup"]
                : _Localizer["GroupSettings_StaticGroup"];

            builder.OpenElement(22, "label");
            builder.AddAttribute(23, "class", "text-sm text-trueGray-500 font-medium");
            builder.AddAttribute(24, "id", "modal-title");
            builder.AddContent(25, Title);
            builder.AddContent(26, " (");
            builder.AddContent(27, groupTypeLabel.Value);
            builder.AddContent(28, ")");
            builder.CloseElement();
        }

        builder.OpenElement(29, "button");
        builder.AddAttribute(30, "data-id", "XButton");
        builder.AddAttribute(31, "type", "button");
        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClose.InvokeAsync()));
        builder.AddAttribute(33, "class", "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
        builder.AddMarkupContent(34, "<i class=\"fas fa-fw fa-xmark translate-y-[1px]\"></i>");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// When a sheet supplies a dialog title, only that heading is shown. Otherwise one labelled
    /// input is rendered per Languages entry. Each input shows the stored title and writes every
    /// keystroke back through SetSubscriptionGroupTitle, so Titles is always current when CanSubmit
    /// runs.
    /// </summary>
    private void RenderTitleSection(RenderTreeBuilder builder)
    {
        var dialogTitle = GetDialogTitle();
        if (dialogTitle != null)
        {
            builder.OpenElement(35, "p");
            builder.AddAttribute(36, "class", "text-lg font-medium text-trueGray-800 leading-tight");
            builder.AddContent(37, dialogTitle);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "flex flex-col gap-1");
        foreach (var language in Languages)
        {
            var inputId = "language-" + language.Key;

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "relative w-full");

            builder.OpenElement(42, "label");
            builder.AddAttribute(43, "for", inputId);
            builder.AddAttribute(44, "class", "absolute left-2 top-1 text-xs font-medium text-trueGray-400 pointer-events-auto");
            builder.AddContent(45, _Localizer["GroupModalComponent_TitleLabel"].Value);
            builder.AddContent(46, " ");
            builder.AddContent(47, language.Value);
            builder.CloseElement();

            builder.AddMarkupContent(48, "\r\n                                ");

            builder.OpenElement(49, "input");
            builder.AddAttribute(50, "data-id", inputId);
            builder.AddAttribute(51, "class", "w-full text-lg px-2 pt-5 pb-1.5 font-medium text-trueGray-800 leading-tight transition rounded-md ring-2 ring-inset ring-trueGray-200 focus:ring-blue-300 focus:hover:ring-blue-300 outline-none");
            // Re-read from Titles on each render, so removing a blank title renders the input
            // empty.
            builder.AddAttribute(52, "value", GetSubscriptionGroupTitle(language.Key));
            builder.AddAttribute(53, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetSubscriptionGroupTitle(language.Key, e.Value as string)));
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Hosts UsersSheetComponent for owners. It passes the owner changes, the owners page provider,
    /// the count from OnParametersSetAsync and callbacks that update OwnerChanges or the owner
    /// search text.
    /// </summary>
    private void RenderOwnersSheet(RenderTreeBuilder builder)
    {
        builder.OpenComponent<UsersSheetComponent>(57);
        builder.AddComponentParameter(58, "UserChanges", SubscriptionGroupUserChanges.OwnerChanges);
        builder.AddComponentParameter(59, "ItemsProvider", new ItemsProviderRequestDelegate<User>(LoadMoreOwners));
        builder.AddComponentParameter(60, "OwnerCount", OwnerCount);
        builder.AddComponentParameter(61, "FilterUsersSheetEnabled", FilterUsersSheetEnabled);
        builder.AddComponentParameter(62, "OnAddUsers", EventCallback.Factory.Create<ImmutableList<User>>(this, AddOwnersToGroup));
        builder.AddComponentParameter(63, "OnRemoveUsers", EventCallback.Factory.Create<ImmutableList<string>>(this, RemoveOwnersFromGroup));
        builder.AddComponentParameter(64, "OnSearchTextChanged", EventCallback.Factory.Create<string>(this, OwnersSearchTextChanged));
        builder.AddComponentParameter(65, "OnCloseUsersSheet", EventCallback.Factory.Create(this, CloseOwnersSheet));
        builder.CloseComponent();
    }

    /// <summary>
    /// Same sheet component, configured for members. It gets no owner count, and its callbacks go
    /// to MemberChanges and UsersSearchText.
    /// </summary>
    private void RenderUsersSheet(RenderTreeBuilder builder)
    {
        builder.OpenComponent<UsersSheetComponent>(66);
        builder.AddComponentParameter(67, "UserChanges", SubscriptionGroupUserChanges.MemberChanges);
        builder.AddComponentParameter(68, "ItemsProvider", new ItemsProviderRequestDelegate<User>(LoadMoreUsers));
        builder.AddComponentParameter(69, "FilterUsersSheetEnabled", FilterUsersSheetEnabled);
        builder.AddComponentParameter(70, "OnAddUsers", EventCallback.Factory.Create<ImmutableList<User>>(this, AddUsersToGroup));
        builder.AddComponentParameter(71, "OnRemoveUsers", EventCallback.Factory.Create<ImmutableList<string>>(this, RemoveUsersFromGroup));
        builder.AddComponentParameter(72, "OnSearchTextChanged", EventCallback.Factory.Create<string>(this, UsersSearchTextChanged));
        builder.AddComponentParameter(73, "OnCloseUsersSheet", EventCallback.Factory.Create(this, CloseUsersSheet));
        builder.CloseComponent();
    }

    /// <summary>
    /// The picker gets all element types from state and the current clause's elements. A selection
    /// goes to AddFilterElementToFilterClause, which also uses _currentFilterClauseIndex.
    /// </summary>
    private void RenderFilterElementsSheet(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FilterElementsSheetComponent>(74);
        builder.AddComponentParameter(75, "FilterElementTypes", FilterElementTypes);
        builder.AddComponentParameter(76, "CurrentFilterClauseTypes", GetCurrentFilterClauseFilterTypes());
        builder.AddComponentParameter(77, "OnSelectFilterElement", EventCallback.Factory.Create<UiElement>(this, AddFilterElementToFilterClause));
        builder.AddComponentParameter(78, "OnToggle", EventCallback.Factory.Create<bool>(this, ToggleFilterElementsSheet));
        builder.CloseComponent();
    }

    /// <summary>
    /// Clauses are joined by OR and elements within a clause by AND, as the labels show: the first
    /// row reads "Includes", later rows "Or", and elements are separated by "And". Each row has an
    /// add button while it has fewer than 5 elements, and a trash button that removes the whole
    /// clause. An extra row for starting a new clause follows while fewer than 5 clauses exist.
    /// </summary>
    private void RenderDynamicGroupFilters(RenderTreeBuilder builder)
    {
        builder.OpenElement(79, "div");
        builder.AddAttribute(80, "class", "mt-6");

        builder.OpenElement(81, "h4");
        builder.AddAttribute(82, "class", "font-medium text-trueGray-600");
        builder.AddContent(83, _Localizer["GroupSettings_DynamicGroups_Heading"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(84, "\r\n                                    ");

        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "py-1 grid grid-cols-5 gap-2 items-start");
        builder.OpenElement(87, "dt");
        builder.AddAttribute(88, "class", "text-sm text-trueGray-500 col-span-4");
        builder.OpenElement(89, "p");
        builder.AddContent(90, _Localizer["GroupSettings_DynamicGroups_Subtext"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(91, "\r\n                                    ");

        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "mt-4");

        if (GroupType == SubscriptionGroupType.Dynamic)
        {
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "divide-y divide-trueGray-200");

            for (var clauseIndex = 0; clauseIndex < EditSubscriptionGroup!.FilterClauses.Count; clauseIndex++)
            {
                // A copy of the for-loop variable is needed because that variable is shared by all
                // iterations. Lambdas capturing it would see its final value, Count, when clicked.
                var capturedFilterClauseIndex = clauseIndex;
                var filterClause = EditSubscriptionGroup.FilterClauses[capturedFilterClauseIndex];
                var clauseLabel = clauseIndex == 0
                    ? _Localizer["GroupSettings_Includes"]
                    : _Localizer["GroupSettings_FilterType_Or"];

                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "data-id", $"filter-clause-{capturedFilterClauseIndex}");
                builder.AddAttribute(98, "class", "grid grid-cols-8 gap-1 items-center py-1");

                builder.OpenElement(99, "label");
                builder.AddAttribute(100, "class", "font-semibold uppercase text-xs text-trueGray-500 col-span-8 sm:col-span-1");
                builder.AddContent(101, clauseLabel.Value);
                builder.CloseElement();

                builder.AddMarkupContent(102, "\r\n                                                        ");

                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "col-span-7 sm:col-span-6 flex flex-wrap items-center gap-1");

                for (var elementIndex = 0; elementIndex < filterClause.Count; elementIndex++)
                {
                    var filterElement = filterClause[elementIndex];

                    builder.OpenComponent<DynamicGroupFilterElementComponent>(105);
                    builder.AddComponentParameter(106, "Element", filterElement);
                    // filterElement is declared inside the loop body, so each remove callback
                    // captures its own element.
                    builder.AddComponentParameter(107, "OnRemoveElement", EventCallback.Factory.Create(this, () => RemoveFilterElementFromFilterClause(capturedFilterClauseIndex, filterElement)));
                    builder.CloseComponent();

                    // Separators go only between elements: three elements give two "And" labels.
                    if (elementIndex < filterClause.Count - 1)
                    {
                        builder.OpenElement(108, "label");
                        builder.AddAttribute(109, "class", "font-semibold uppercase text-xs text-trueGray-500");
                        builder.AddContent(110, _Localizer["GroupSettings_FilterType_And"].Value);
                        builder.CloseElement();
                    }
                }

                // At 5 elements the add button disappears and no more can be added to this clause.
                if (filterClause.Count < MAX_FILTERELEMENTS_PER_FILTERCLAUSE)
                {
                    builder.OpenElement(111, "button");
                    builder.AddAttribute(112, "data-id", $"open-filtersheet-{capturedFilterClauseIndex}");
                    builder.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenFilterElementsSheet(capturedFilterClauseIndex)));
                    builder.AddAttribute(114, "type", "button");
                    builder.AddAttribute(115, "class", "btn btn--small btn--white");
                    builder.AddMarkupContent(116, "<i class=\"fas fa-plus text-blue-600\"></i>\r\n                                                                    ");
                    builder.OpenElement(117, "span");
                    builder.AddContent(118, _Localizer["GroupSettings_Button_AddFilterType"].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();

                builder.AddMarkupContent(119, "\r\n\r\n                                                        \r\n                                                        ");

                builder.OpenElement(120, "div");
                builder.AddAttribute(121, "class", "flex justify-end");
                builder.OpenComponent<PopperTooltip>(122);
                builder.AddComponentParameter(123, "ForceShow", true);
                builder.AddAttribute(124, "Reference", (RenderFragment)(referenceBuilder =>
                {
                    referenceBuilder.OpenElement(125, "button");
                    referenceBuilder.AddAttribute(126, "data-id", "remove-filters-" + capturedFilterClauseIndex);
                    referenceBuilder.AddAttribute(127, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveAllFiltersFromFilterClause(capturedFilterClauseIndex)));
                    referenceBuilder.AddAttribute(128, "type", "button");
                    referenceBuilder.AddAttribute(129, "class", "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
                    referenceBuilder.AddMarkupContent(130, "<i class=\"fas fa-fw fa-trash translate-y-[1px]\"></i>");
                    referenceBuilder.CloseElement();
                }));
                builder.AddAttribute(131, "ToolTip", (RenderFragment)(toolTipBuilder =>
                {
                    toolTipBuilder.AddContent(132, _Localizer["GroupModalComponent_RemoveFilters"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }

            // Row offering to start a further clause. With no clauses yet it is labelled
            // "Includes", otherwise "Or".
            if (EditSubscriptionGroup.FilterClauses.Count < MAX_FILTERCLAUSES)
            {
                var newClauseLabel = EditSubscriptionGroup.FilterClauses.Count == 0
                    ? _Localizer["GroupSettings_Includes"]
                    : _Localizer["GroupSettings_FilterType_Or"];

                builder.OpenElement(133, "div");
                builder.AddAttribute(134, "class", "grid grid-cols-8 gap-1 items-center py-1");

                builder.OpenElement(135, "label");
                builder.AddAttribute(136, "class", "font-semibold uppercase text-xs text-trueGray-500 col-span-8 sm:col-span-1");
                builder.AddContent(137, newClauseLabel.Value);
                builder.CloseElement();

                builder.AddMarkupContent(138, "\r\n                                                        ");

                builder.OpenElement(139, "div");
                builder.AddAttribute(140, "class", "col-span-7 sm:col-span-6 flex flex-wrap items-center gap-1");
                builder.OpenElement(141, "button");
                builder.AddAttribute(142, "data-id", "open-filtersheet-new");
                // Count is read when the button is clicked, which is one past the last clause.
                // AddFilterElementToFilterClause therefore appends a new clause.
                builder.AddAttribute(143, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenFilterElementsSheet(EditSubscriptionGroup.FilterClauses.Count)));
                builder.AddAttribute(144, "type", "button");
                builder.AddAttribute(145, "class", "btn btn--small btn--white");
                builder.AddMarkupContent(146, "<i class=\"fas fa-plus text-blue-600\"></i>\r\n                                                                ");
                builder.OpenElement(147, "span");
                builder.AddContent(148, _Localizer["GroupSettings_Button_AddFilterType"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(149, "\r\n                                                        ");

                builder.OpenElement(150, "div");
                builder.AddAttribute(151, "class", "flex justify-end");
                builder.OpenComponent<PopperTooltip>(152);
                builder.AddComponentParameter(153, "ForceShow", true);
                builder.AddAttribute(154, "Reference", (RenderFragment)(referenceBuilder =>
                {
                    // Placeholder trash button written as plain markup with no click handler,
                    // since there is no clause at this position to remove yet.
                    referenceBuilder.AddMarkupContent(155, "<button type=\"button\" class=\"text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400\"><i class=\"fas fa-fw fa-trash translate-y-[1px]\"></i></button>");
                }));
                builder.AddAttribute(156, "ToolTip", (RenderFragment)(toolTipBuilder =>
                {
                    toolTipBuilder.AddContent(157, _Localizer["GroupModalComponent_RemoveFilters"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(158, "<div class=\"mt-6 h-px bg-trueGray-200 -mx-4 sm:-mx-6\"></div>");
    }

    /// <summary>
    /// Yellow informational alert shown in place of the filters when the advanced feature is off.
    /// </summary>
    private void RenderMissingSubscriptionAlert(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Alert>(159);
        builder.AddComponentParameter(160, "Title", _Localizer["GroupModalComponent_MissingSubscriptionAlert_Heading"].Value);
        builder.AddComponentParameter(161, "Color", "yellow");
        builder.AddComponentParameter(162, "Icon", "fa-circle-info");
        builder.AddAttribute(163, "Content", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(164, "p");
            contentBuilder.AddContent(165, _Localizer["GroupModalComponent_MissingSubscriptionAlert_Content"].Value);
            contentBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the owner and member blocks. Tags come from newly added users followed by the loaded
    /// ones; Union drops duplicates by User's default equality, and Take caps them at 6. Pending
    /// additions get a "* " prefix and pending removals are struck through.
    /// </summary>
    private void RenderUserSections(RenderTreeBuilder builder)
    {
        var ownerChanges = SubscriptionGroupUserChanges.OwnerChanges;
        var memberChanges = SubscriptionGroupUserChanges.MemberChanges;

        builder.OpenElement(166, "div");
        builder.AddAttribute(167, "class", DetermineUserContainerStyle);

        builder.OpenElement(168, "h4");
        builder.AddAttribute(169, "class", "font-medium text-trueGray-600");
        builder.AddContent(170, _Localizer["GroupModalComponent_Users"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(171, "\r\n                                ");

        // Owners
        builder.OpenElement(172, "div");
        builder.AddAttribute(173, "class", "py-1");

        builder.OpenElement(174, "div");
        builder.AddAttribute(175, "class", "grid grid-cols-2 sm:gap-4 items-center mb-1");
        builder.OpenElement(176, "dt");
        builder.AddAttribute(177, "class", "text-sm text-trueGray-500");
        builder.OpenElement(178, "p");
        builder.AddAttribute(179, "class", "font-medium text-trueGray-600");
        builder.AddContent(180, _Localizer["GroupModalComponent_GroupOwner"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(181, "\r\n                                        ");

        builder.OpenElement(182, "dd");
        builder.AddAttribute(183, "class", "flex mt-1 sm:mt-0 justify-end leading-snug");
        builder.OpenElement(184, "button");
        // All add, edit and show-all buttons are disabled when the advanced feature is off.
        builder.AddAttribute(185, "disabled", !IsAdvancedFeatureEnabled);
        builder.AddAttribute(186, "data-id", "add-owners");
        builder.AddAttribute(187, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddOwnersSheet));
        builder.AddAttribute(188, "type", "button");
        builder.AddAttribute(189, "class", "btn btn--small disabled:cursor-not-allowed");
        builder.OpenElement(190, "span");
        builder.AddAttribute(191, "class", "text-blue-600");
        builder.AddContent(192, _Localizer["GroupModalComponent_AddGroupUsers"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(193, "\r\n                                            ");
        builder.AddMarkupContent(194, "<span class=\"mx-1\">/</span>\r\n                                            ");
        builder.OpenElement(195, "button");
        builder.AddAttribute(196, "disabled", !IsAdvancedFeatureEnabled);
        builder.AddAttribute(197, "data-id", "edit-owners");
        builder.AddAttribute(198, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditOwnersSheet));
        builder.AddAttribute(199, "type", "button");
        builder.AddAttribute(200, "class", "btn btn--small disabled:cursor-not-allowed");
        builder.OpenElement(201, "span");
        builder.AddAttribute(202, "class", "text-blue-600");
        builder.AddContent(203, _Localizer["GroupModalComponent_EditGroupUsers"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(204, "\r\n                                    ");

        builder.OpenElement(205, "div");
        builder.AddAttribute(206, "class", "flex flex-wrap gap-1 items-center");
        // Example: 2 newly added owners and 7 loaded give 9 candidates. The 2 new tags are shown
        // first, then the first 4 loaded ones.
        foreach (var owner in ownerChanges.NewlyAddedUsers.Union(EditSubscriptionGroup!.Owners).Take(NUMBER_OF_USERTAGS_DISPLAYED))
        {
            var ownerTitle = (ownerChanges.IsAdded(owner) ? "* " : "") + owner.Name;

            builder.OpenComponent<Tag>(207);
            builder.AddComponentParameter(208, "Title", ownerTitle);
            builder.AddComponentParameter(209, "HoverTitle", ownerTitle);
            builder.AddComponentParameter(210, "Color", "trueGray");
            builder.AddComponentParameter(211, "ClassesOuter", ownerChanges.IsRemoved(owner) ? "line-through" : "");
            builder.CloseComponent();
        }

        // Only loaded owners count here, so newly added owners alone never bring up the show-all
        // button.
        if (EditSubscriptionGroup.Owners.Count > MAX_USER_DISPLAY_COUNT)
        {
            builder.OpenElement(212, "button");
            builder.AddAttribute(213, "disabled", !IsAdvancedFeatureEnabled);
            builder.AddAttribute(214, "data-id", "expand-owners");
            builder.AddAttribute(215, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditOwnersSheet));
            builder.AddAttribute(216, "type", "button");
            builder.AddAttribute(217, "class", "btn btn--small");
            builder.AddContent(218, _Localizer["GroupModalComponent_ShowAllUsers"].Value);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(219, "\r\n                                ");

        // Members
        builder.OpenElement(220, "div");
        builder.AddAttribute(221, "class", "mt-4 py-1");

        builder.OpenElement(222, "div");
        builder.AddAttribute(223, "class", "grid grid-cols-2 sm:gap-4 items-center mb-1");
        builder.OpenElement(224, "dt");
        builder.AddAttribute(225, "class", "text-sm text-trueGray-500");
        builder.OpenElement(226, "p");
        builder.AddAttribute(227, "class", "font-medium text-trueGray-600");
        builder.AddContent(228, _Localizer["GroupModalComponent_ShareWithMembers"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(229, "\r\n                                        ");

        builder.OpenElement(230, "dd");
        builder.AddAttribute(231, "class", "flex mt-1 sm:mt-0 justify-end leading-snug");
        builder.OpenElement(232, "button");
        builder.AddAttribute(233, "disabled", !IsAdvancedFeatureEnabled);
        builder.AddAttribute(234, "data-id", "add-users");
        builder.AddAttribute(235, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddUsersSheet));
        builder.AddAttribute(236, "type", "button");
        builder.AddAttribute(237, "class", "btn btn--small disabled:cursor-not-allowed");
        builder.OpenElement(238, "span");
        builder.AddAttribute(239, "class", "text-blue-600");
        builder.AddContent(240, _Localizer["GroupModalComponent_AddGroupUsers"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(241, "\r\n                                            ");
        builder.AddMarkupContent(242, "<span class=\"mx-1\">/</span>\r\n                                            ");
        builder.OpenElement(243, "button");
        builder.AddAttribute(244, "disabled", !IsAdvancedFeatureEnabled);
        builder.AddAttribute(245, "data-id", "edit-users");
        builder.AddAttribute(246, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditUsersSheet));
        builder.AddAttribute(247, "type", "button");
        builder.AddAttribute(248, "class", "btn btn--small disabled:cursor-not-allowed");
        builder.OpenElement(249, "span");
        builder.AddAttribute(250, "class", "text-blue-600");
        builder.AddContent(251, _Localizer["GroupModalComponent_EditGroupUsers"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(252, "\r\n                                    ");

        builder.OpenElement(253, "div");
        builder.AddAttribute(254, "class", "flex flex-wrap gap-1 items-center");
        // Same merging and capping as for owners, using MemberChanges and the loaded Users.
        foreach (var member in memberChanges.NewlyAddedUsers.Union(EditSubscriptionGroup.Users).Take(NUMBER_OF_USERTAGS_DISPLAYED))
        {
            var memberTitle = (memberChanges.IsAdded(member) ? "* " : "") + member.Name;

            builder.OpenComponent<Tag>(255);
            builder.AddComponentParameter(256, "Title", memberTitle);
            builder.AddComponentParameter(257, "HoverTitle", memberTitle);
            builder.AddComponentParameter(258, "Color", "trueGray");
            builder.AddComponentParameter(259, "ClassesOuter", memberChanges.IsRemoved(member) ? "line-through" : "");
            builder.CloseComponent();
        }

        // Based on loaded members only. The button opens the members sheet in edit mode.
        if (EditSubscriptionGroup.Users.Count > MAX_USER_DISPLAY_COUNT)
        {
            builder.OpenElement(260, "button");
            builder.AddAttribute(261, "disabled", !IsAdvancedFeatureEnabled);
            builder.AddAttribute(262, "data-id", "expand-users");
            builder.AddAttribute(263, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditUsersSheet));
            builder.AddAttribute(264, "type", "button");
            builder.AddAttribute(265, "class", "btn btn--small");
            builder.AddContent(266, _Localizer["GroupModalComponent_ShowAllUsers"].Value);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Save stays disabled until CanSubmit finds a non-blank title and then runs SubmitAsync.
    /// Cancel runs CloseAsync, which also resets the working copy.
    /// </summary>
    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(268, "div");
        builder.AddAttribute(269, "class", "mt-6 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");

        builder.OpenElement(270, "button");
        builder.AddAttribute(271, "data-id", "SaveButton");
        builder.AddAttribute(272, "type", "button");
        builder.AddAttribute(273, "class", "btn btn--blue w-full sm:w-auto sm:col-start-2 sm:justify-self-end disabled:opacity-50 disabled:cursor-not-allowed");
        builder.AddAttribute(274, "disabled", !CanSubmit());
        builder.AddAttribute(275, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
        builder.AddContent(276, _Localizer["GroupModalComponent_Save"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(277, "\r\n                                ");

        builder.OpenElement(278, "button");
        builder.AddAttribute(279, "data-id", "CancelButton");
        builder.AddAttribute(280, "type", "button");
        builder.AddAttribute(281, "class", "btn btn--white mt-2 w-full sm:w-auto sm:mt-0 sm:col-start-1 sm:justify-self-start");
        builder.AddAttribute(282, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
        builder.AddContent(283, _Localizer["GroupModalComponent_Cancel"].Value);
        builder.CloseElement();

        builder.CloseElement();
    }
}
