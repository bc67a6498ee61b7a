/*
 * Renders a sheet where the user builds a list of users and hands it to the parent. Users get into
 * the list in two ways: typing a term and picking matches from a dropdown, or pasting text that
 * contains e-mail addresses. Typing runs SearchTermChanged, which stores the term and calls
 * SearchForUsers; the hits, minus users already chosen, fill the dropdown, and clicking one moves
 * it into SelectedUsers. Pasting runs SearchEmailList, which pulls addresses out of the text,
 * looks them up in batches, adds the hits to SelectedUsers and collects the misses in
 * AddressesNotFound. All state sits in private properties that BuildRenderTree reads on each
 * render.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Text.RegularExpressions;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class FilterUsersSheetComponent : ComponentBase
{
    [CascadingParameter(Name = "CompanyId")]
    public string? CompanyId { get; init; }

    [Parameter]
    public EventCallback<ImmutableList<User>> OnAddUsers { get; init; }

    [Parameter]
    public EventCallback OnCloseSheet { get; init; }

    [CascadingParameter(Name = "TenantId")]
    public string? TenantId { get; init; }

    [Inject]
    private IDateService DateService { get; set; } = null!;

    /// <summary>
    /// Dropdown contents, derived from FoundUsers by leaving out anyone whose Id is already in
    /// SelectedUsers; the dropdown renders only when this is non-empty.
    /// </summary>
    private ImmutableList<User> FilteredUsers { get; set; } = ImmutableList<User>.Empty;

    /// <summary>
    /// Raw hits of the last typed search whose answer was still current; kept only to derive
    /// FilteredUsers.
    /// </summary>
    private ImmutableList<User> FoundUsers { get; set; } = ImmutableList<User>.Empty;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    /// <summary>
    /// Lowercased pasted addresses that no search returned. Null or empty hides the warning alert;
    /// SearchEmailList resets it to an empty list before each paste lookup.
    /// </summary>
    private ImmutableList<string>? AddressesNotFound { get; set; }

    /// <summary>
    /// True while a paste lookup runs; it disables the text box, greys the label background and
    /// swaps the empty-state text for skeleton rows.
    /// </summary>
    private bool IsLoading { get; set; }

    private bool IsSearchResultsVisible { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; init; } = null!;

    /// <summary>
    /// Number of addresses found in the last paste, used as the count of skeleton rows drawn while
    /// loading; reset to 0 at the start of every paste.
    /// </summary>
    private int MailQuantity { get; set; }

    /// <summary>
    /// The users that SubmitUsers passes to OnAddUsers; both search paths check against it by Id to
    /// avoid adding the same person twice.
    /// </summary>
    private ImmutableList<User> SelectedUsers { get; set; } = ImmutableList<User>.Empty;

    [Inject]
    private ISearchApi SearchApi { get; init; } = null!;

    /// <summary>
    /// The text box's current value, set before the search call so SearchForUsers can tell whether
    /// its answer is stale.
    /// </summary>
    private string SearchTerm { get; set; } = null!;

    /// <summary>
    /// Handles a click on a dropdown entry. The Contains check uses the User type's own equality,
    /// not the Id comparison used elsewhere.
    /// </summary>
    private void AddUserToSelection(User user)
    {
        if (!SelectedUsers.Contains(user))
        {
            SelectedUsers = SelectedUsers.Add(user);
            // The box is cleared only when a user is actually added; a repeat click leaves the
            // typed term in place.
            SearchTerm = string.Empty;
        }

        // Closes the dropdown in both cases, and re-renders through StateHasChanged.
        SetSearchResultsVisibility(false);
    }

    /// <summary>
    /// Wired to the alert's OnDismiss; setting null hides the alert until the next paste finds
    /// misses.
    /// </summary>
    private void CloseAddressesNotFoundWarning()
    {
        AddressesNotFound = null;
    }

    private async Task CopyAddressesNotFoundToClipboard()
    {
        await JSRuntime.InvokeVoidAsync("clipboard.copy", string.Join("; ", AddressesNotFound!));
    }

    /// <summary>
    /// Removes every selected entry with this Id, so duplicates with the same Id disappear
    /// together.
    /// </summary>
    private void RemoveUserFromSelection(string userId)
    {
        SelectedUsers = SelectedUsers.Where(x => x.Id != userId).ToImmutableList();
    }

    /// <summary>
    /// Paste handler: looks up every address in the pasted text and adds each found user straight
    /// to the selection, without using the dropdown.
    /// </summary>
    private async Task SearchEmailList(string searchText)
    {
        MailQuantity = 0;

        // Blank paste clears the dropdown lists but leaves the selection and any warning as they
        // are.
        if (string.IsNullOrWhiteSpace(searchText))
        {
            FoundUsers = FoundUsers.Clear();
            FilteredUsers = FilteredUsers.Clear();
            return;
        }

        // Group 0 is the whole match, so each address is taken as written, including its case. The
        // 500 ms timeout makes a runaway match throw RegexMatchTimeoutException when ToList
        // enumerates the matches.
        var matchResults = Regex.Matches(
            searchText,
            @"([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,9}|[0-9]{1,3})",
            RegexOptions.None,
            TimeSpan.FromMilliseconds(500));
        var searchInputAddressList = matchResults.Cast<Match>().Select(m => m.Groups[0].Value).ToList();

        // Text with no address returns here with MailQuantity already at 0 and loading never
        // started, so nothing visible changes.
        if (!searchInputAddressList.Any()) return;

        MailQuantity = searchInputAddressList.Count;
        IsLoading = true;
        // Starting from an empty list rather than null lets the loop below AddRange into it; the
        // alert still stays hidden until a miss is added.
        AddressesNotFound = ImmutableList<string>.Empty;

        // Addresses are sent 1000 per request, the same figure passed to CreateBase. For example,
        // 2500 addresses make three requests of 1000, 1000 and 500, awaited one after another.
        foreach (var chunk in searchInputAddressList.Chunk(1000))
        {
            var request = SearchUtils.AppendSearchIsMatchFilter(
                EvvitorUsersSearchOptions.CreateBase(CompanyId, TenantId,
                    CultureInfo.CurrentCulture.LCID, 1000),
                "UserEmail", chunk.Select(x => x));

            var apiResponse = await SearchApi.GetUsersSearchResultAsync(request);
            // A failed response or one without content counts as no hits, so the whole chunk lands
            // in AddressesNotFound.
            var newUsers = apiResponse is { IsSuccessStatusCode: true, Content: not null }
                ? apiResponse.Content.Values.Select(x => x.Document.ToSubscriptionViewModel()).ToImmutableList()
                : ImmutableList.Create<User>();

            // Skips hits whose Id is already selected, so pasting the same list twice adds nobody
            // new.
            SelectedUsers = SelectedUsers.AddRange(newUsers.Where(x => !SelectedUsers.Exists(y => y.Id == x.Id)));
            AddressesNotFound = AddressesNotFound.AddRange(chunk.Select(x => x.ToLower()).Except(newUsers.Select(x => x.Email.ToLower())).ToImmutableList());
        }

        // Clears the box, closes the dropdown and re-renders; IsLoading is turned off after that
        // call, so the final state reaches the screen when the event handler completes.
        SearchTerm = string.Empty;
        SetSearchResultsVisibility(false);
        IsLoading = false;
    }

    /// <summary>
    /// Runs one typed search and fills the dropdown lists. A blank term empties both lists.
    /// </summary>
    private async Task SearchForUsers(string searchTerm)
    {
        if (string.IsNullOrWhiteSpace(searchTerm))
        {
            FoundUsers = FoundUsers.Clear();
            FilteredUsers = FilteredUsers.Clear();
            return;
        }

        // If TryCreate rejects the term, the method returns without touching the previous results.
        if (!EvvitorUsersSearchOptions.TryCreate(CompanyId, TenantId,
                CultureInfo.CurrentCulture.LCID, searchTerm, out var options))
            return;

        var apiResponse = await SearchApi.GetUsersSearchResultAsync(options);
        // An answer for a term that the box no longer holds is dropped.
        if (searchTerm != SearchTerm)
        {
            return;
        }

        FoundUsers = apiResponse is { IsSuccessStatusCode: true, Content: not null }
            ? apiResponse.Content.Values.Select(x => x.Document.ToSubscriptionViewModel()).ToImmutableList()
            : ImmutableList.Create<User>();

        // Already selected users are left out by Id, so the dropdown only offers people who can
        // still be added.
        FilteredUsers = FoundUsers.Where(x => !SelectedUsers.Exists(y => y.Id == x.Id)).ToImmutableList();
    }

    /// <summary>
    /// Change handler for the text box. SearchTerm is written before the await so that, when
    /// several keystrokes overlap, only the answer for the latest text is kept.
    /// </summary>
    private async Task SearchTermChanged(string searchText)
    {
        SearchTerm = searchText;
        await SearchForUsers(searchText);
        // The dropdown is opened after the search finishes; if the lists are empty,
        // RenderUserSearch still shows nothing.
        SetSearchResultsVisibility(true);
    }

    /// <summary>
    /// Also used by the OutsideHandleContainer callback, which is a plain Action rather than an
    /// EventCallback, so Blazor does not re-render on its own; the explicit StateHasChanged covers
    /// that case.
    /// </summary>
    private void SetSearchResultsVisibility(bool isVisible)
    {
        IsSearchResultsVisible = isVisible;
        StateHasChanged();
    }

    /// <summary>
    /// The parent receives the selection before it is told to close the sheet.
    /// </summary>
    private async Task SubmitUsers()
    {
        await OnAddUsers.InvokeAsync(SelectedUsers);
        await OnCloseSheet.InvokeAsync();
    }

    /// <summary>
    /// Sequence numbers given to the builder are fixed per call site and unique across all render
    /// methods. Blazor's diff matches frames by them, so they must stay constant and not be
    /// computed, and any new call needs a number not used elsewhere.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Null and empty both skip the alert; only actual misses from a paste show it.
        if (AddressesNotFound is { Count: > 0 })
        {
            RenderAddressesNotFoundAlert(builder);
        }

        RenderUserSearch(builder);
        RenderSelectedUsers(builder);
        RenderActions(builder);
    }

    private void RenderAddressesNotFoundAlert(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Alert>(0);
        builder.AddComponentParameter(1, "Dismissable", true);
        builder.AddComponentParameter(2, "Title", Localizer["UserSubscriptionsGroupComponent_TitleEmailsNotFound"].Value);
        builder.AddComponentParameter(3, "Color", "yellow");
        builder.AddComponentParameter(4, "Icon", "fa-triangle-exclamation");
        // Dismissing the alert sets AddressesNotFound to null, which hides it on the next render.
        builder.AddComponentParameter(5, "OnDismiss", EventCallback.Factory.Create(this, CloseAddressesNotFoundWarning));
        builder.AddAttribute(6, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(7, "p");
            content.AddAttribute(8, "class", "cursor-pointer underline");
            content.AddAttribute(9, "data-id", "copy-not-found-addresses");
            // Clicking the alert text copies the missed addresses instead of navigating anywhere.
            content.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyAddressesNotFoundToClipboard));
            content.AddContent(11, Localizer["UserSubscriptionsGroupComponent_ContentEmailsNotFound"].Value);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void RenderUserSearch(RenderTreeBuilder builder)
    {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "mt-4");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "mb-1 flex justify-between items-center gap-2");
        builder.OpenElement(16, "label");
        builder.AddAttribute(17, "class", "text-sm text-trueGray-500 font-medium");
        builder.AddContent(18, Localizer["UserSubscriptionsGroupComponent_UserListTitle"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n    ");

        builder.OpenComponent<OutsideHandleContainer>(20);
        // Clicks outside the search area close the dropdown without clearing the term or the
        // results.
        builder.AddComponentParameter(21, "OnClickOutside", (Action)(() => SetSearchResultsVisibility(false)));
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(23, "div");
            content.AddAttribute(24, "class", "relative");

            content.OpenComponent<TextFilter>(25);
            content.AddComponentParameter(26, "Type", TextFilterType.Modern);
            content.AddComponentParameter(27, "Icon", "fas fa-search text-trueGray-400");
            content.AddComponentParameter(28, "OutlineAlwaysVisible", true);
            content.AddComponentParameter(29, "HtmlIdentifier", "userList");
            content.AddComponentParameter(30, "Placeholder", Localizer["FilterUsersSheetComponent_UserSearchPlaceholder"].Value);
            content.AddComponentParameter(31, "Value", SearchTerm);
            // Typing and pasting go to different handlers: the typed value triggers a name search,
            // while pasted text goes through the address lookup.
            content.AddComponentParameter(32, "OnValueChanged", EventCallback.Factory.Create<string>(this, SearchTermChanged));
            content.AddComponentParameter(33, "OnValuePasted", EventCallback.Factory.Create<string>(this, SearchEmailList));
            // Disabled while a paste lookup runs, so no second lookup or typed search can start
            // until it finishes.
            content.AddComponentParameter(34, "Disabled", IsLoading);
            content.CloseComponent();
            content.AddMarkupContent(35, "\n            ");

            content.OpenComponent<PopperTooltip>(36);
            content.AddAttribute(37, "Reference", (RenderFragment)(reference =>
            {
                reference.OpenElement(38, "div");
                reference.AddAttribute(39, "class", "absolute top-full left-2.5 right-2.5 -translate-y-1/2 pointer-events-none overflow-hidden");
                reference.OpenElement(40, "p");
                reference.AddAttribute(41, "class", "truncate text-xs text-trueGray-400");
                reference.OpenElement(42, "span");
                // The background of the floating label follows the input's disabled look, so the
                // label keeps matching the field behind it.
                reference.AddAttribute(43, "class", "px-0.5 " + (IsLoading ? "bg-gray-100" : "bg-white"));
                reference.AddContent(44, Localizer["Search"].Value);
                reference.AddContent(45, " (");
                reference.AddContent(46, Localizer["Search_WildcardReference"].Value);
                reference.AddContent(47, ")...");
                reference.CloseElement();
                reference.CloseElement();
                reference.CloseElement();
            }));
            content.AddAttribute(48, "ToolTip", (RenderFragment)(toolTip =>
            {
                toolTip.AddContent(49, Localizer["Search"].Value);
                toolTip.AddContent(50, " ");
                toolTip.AddContent(51, Localizer["Search_WildcardReference"].Value);
            }));
            content.CloseComponent();
            content.CloseElement();

            // Both conditions are needed: results can be present while hidden after an outside
            // click or a selection, and the dropdown can be open with nothing to show.
            if (FilteredUsers.Count > 0 && IsSearchResultsVisible)
            {
                RenderSearchResults(content);
            }
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.AddMarkupContent(81, "\n\n");
    }

    /// <summary>
    /// Draws the dropdown list. The sequence numbers repeat on each loop pass, which Blazor accepts
    /// for sibling elements.
    /// </summary>
    private void RenderSearchResults(RenderTreeBuilder builder)
    {
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "role", "menu");
        builder.AddAttribute(54, "aria-orientation", "vertical");
        builder.AddAttribute(55, "tabindex", "-1");
        builder.AddAttribute(56, "class", "w-full mt-2 z-50 absolute rounded-lg bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200");

        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "py-1 overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full max-h-56");
        builder.AddAttribute(59, "role", "none");

        builder.OpenElement(60, "ul");
        builder.AddAttribute(61, "class", "text-trueGray-500 text-sm");

        foreach (var user in FilteredUsers)
        {
            builder.OpenElement(62, "li");
            builder.AddAttribute(63, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
            // The lambda captures this iteration's user, so each entry adds its own user.
            builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUserToSelection(user)));

            builder.OpenElement(65, "div");
            // The data-id values prefixed with searched-, selected- and remove- give each user's
            // elements a stable hook keyed by Id.
            builder.AddAttribute(66, "data-id", "searched-" + user.Id);
            builder.AddAttribute(67, "class", "group flex gap-2 items-center");

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "w-8 h-8 rounded-full bg-blue-100 flex items-center justify-center font-medium text-blue-600 text-sm");
            builder.OpenElement(70, "span");
            builder.AddContent(71, user.Initials);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(72, "\n                                    ");

            builder.OpenElement(73, "div");
            builder.OpenElement(74, "p");
            builder.AddAttribute(75, "class", "text-sm font-semibold text-trueGray-800 truncate block");
            builder.AddContent(76, user.Name);
            builder.CloseElement();
            builder.AddMarkupContent(77, "\n                                        ");
            builder.OpenElement(78, "span");
            builder.AddAttribute(79, "class", "text-sm text-trueGray-600 block truncate leading-tight");
            builder.AddContent(80, user.Email);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Lists the chosen users, each with a remove button that only appears when its row is hovered.
    /// </summary>
    private void RenderSelectedUsers(RenderTreeBuilder builder)
    {
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "mt-4");
        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "class", "flex flex-col gap-4 mt-1");

        // The prompt text appears only when nothing is selected and no paste lookup is running;
        // during a lookup, skeleton rows take its place.
        if (SelectedUsers.Count == 0 && !IsLoading)
        {
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "p-24");
            builder.OpenElement(88, "p");
            builder.AddAttribute(89, "class", "font-bold text-lg text-center");
            builder.AddContent(90, Localizer["UserSubscriptionsGroupComponent_SearchForUsers"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        foreach (var user in SelectedUsers)
        {
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "data-id", "selected-" + user.Id);
            builder.AddAttribute(93, "class", "group flex gap-2 items-center");

            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "w-10 h-10 rounded-full bg-blue-100 flex items-center justify-center font-medium text-blue-600");
            builder.OpenElement(96, "span");
            builder.AddContent(97, user.Initials);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n                ");

            builder.OpenElement(99, "div");
            builder.OpenElement(100, "p");
            builder.AddAttribute(101, "class", "text-sm font-semibold text-trueGray-800 truncate block");
            builder.AddContent(102, user.Name);
            builder.CloseElement();
            builder.AddMarkupContent(103, "\n                    ");
            builder.OpenElement(104, "span");
            builder.AddAttribute(105, "class", "text-sm text-trueGray-600 block truncate leading-tight");
            builder.AddContent(106, user.Email);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(107, "\n                ");

            builder.OpenElement(108, "button");
            builder.AddAttribute(109, "data-id", "remove-" + user.Id);
            builder.AddAttribute(110, "type", "button");
            builder.AddAttribute(111, "class", "hidden group-hover:inline-flex flex-shrink-0 ml-auto text-trueGray-500 items-center justify-center w-6 h-6 rounded transition-all hover:bg-trueGray-100 ring-2 ring-transparent outline-none focus:ring-trueGray-400");
            builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveUserFromSelection(user.Id)));
            builder.AddMarkupContent(113, "<i class=\"fas fa-times\"></i>");
            builder.CloseElement();

            builder.CloseElement();
        }

        if (IsLoading)
        {
            // Draws one skeleton row per pasted address, so a paste of 3 addresses shows 3
            // placeholder rows beneath any users already selected.
            for (var i = 0; i < MailQuantity; i++)
            {
                builder.AddMarkupContent(114,
                    "<div class=\"flex items-start space-x-2 justify-between\"><div class=\"w-10 h-10 flex-shrink-0 rounded-full bg-trueGray-200 animate-pulse\"></div>\n" +
                    "                    <div class=\"w-full flex flex-col space-y-1 overflow-hidden flex-shrink\"><div class=\"w-3/4 flex items-center space-x-3\"><div class=\"w-1/2 h-4 rounded-full bg-trueGray-200 animate-pulse\"></div></div>\n" +
                    "                        <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200 animate-pulse\"></div></div></div>");
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(115, "\n<div class=\"mt-6 h-px bg-trueGray-200 -mx-4 sm:-mx-6\"></div>\n");
    }

    /// <summary>
    /// Back closes the sheet without sending anything; confirm goes through SubmitUsers.
    /// </summary>
    private void RenderActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "mt-6 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");

        builder.OpenElement(118, "button");
        builder.AddAttribute(119, "data-id", "toggle-sheet");
        builder.AddAttribute(120, "type", "button");
        builder.AddAttribute(121, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCloseSheet.InvokeAsync()));
        builder.AddAttribute(122, "class", "btn btn--white mt-2 w-full sm:w-auto sm:mt-0 sm:col-start-1 sm:justify-self-start");
        builder.AddContent(123, Localizer["ModalDialog_Back"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(124, "\n    ");

        builder.OpenElement(125, "button");
        builder.AddAttribute(126, "data-id", "submit");
        builder.AddAttribute(127, "type", "button");
        builder.AddAttribute(128, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitUsers));
        builder.AddAttribute(129, "class", "btn btn--blue w-full sm:w-auto sm:col-start-2 sm:justify-self-end");
        builder.AddContent(130, Localizer["UserSubscriptionGroupComponent_ConfirmAdd"].Value);
        builder.AddContent(131, " (");
        // The button label shows the current selection count, for example "(3)" once three users
        // are chosen.
        builder.AddContent(132, SelectedUsers.Count);
        builder.AddContent(133, ")");
        builder.CloseElement();

        builder.CloseElement();
    }
}
