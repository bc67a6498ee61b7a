/*
 * Renders a participant picker: chosen users appear as deletable tags above a text input, and
 * typing in that input starts a delayed user search whose matches fill a dropdown. Each keystroke
 * in OnInput restarts a one-shot 300 ms timer. When the timer fires, LoadSearchedUsers queries the
 * search API off the render thread and re-renders through InvokeAsync. Clicking a match, or
 * leaving the input with an exact email match, goes through AddUser, and a tag's delete goes
 * through DeleteUser. Both report SelectedUsers to the parent through OnUsersToInformChanged, and
 * ShowUsers, set on focus and cleared by an outside click, gates the dropdown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Serilog;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Components;

[Authorize]
public class RequestParticipantsComponent : FluxorComponent
{
    /// <summary>
    /// Delay in milliseconds; a search starts only after 300 ms without a new keystroke.
    /// </summary>
    private const int INPUT_TIMEOUT = 300;
    /// <summary>
    /// A filter such as "a" (1 char) runs no search, though Users is still cleared.
    /// </summary>
    private const int MIN_SEARCH_CHARS = 2;
    #region Parameters

    [Inject]
    private IDateService DateService { get; set; } = default!;
    [Inject]
    private INavigationService NavigationService { get; set; } = default!;
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;
    /// <summary>
    /// Receives the component's own SelectedUsers instance, not a copy, after each real addition or
    /// removal.
    /// </summary>
    [Parameter]
    public EventCallback<List<UserRef>> OnUsersToInformChanged { get; init; }
    #endregion

    #region Variables

    /// <summary>
    /// AddUser checks UserId before adding, so each id appears at most once.
    /// </summary>
    internal List<UserRef> SelectedUsers { get; set; } = new();

    internal string? FilterValue { get; set; }

    /// <summary>
    /// Used as the search term and for email matching on blur; cleared after an add, a failed match
    /// or ResetFilter.
    /// </summary>
    internal string? InputValue { get; set; }

    internal bool ShowUsers { get; set; }

    /// <summary>
    /// Source that ResetFilter copies when rebuilding Users.
    /// </summary>
    private List<UserRef> AllUsers { get; set; } = new();
    /// <summary>
    /// Dropdown entries; replaced wholesale by search results or by ResetFilter rather than edited
    /// in place, except by AddUser and DeleteUser.
    /// </summary>
    private List<UserRef> Users { get; set; } = new();

    [Inject]
    private IState<GlobalState> GlobalState { get; init; } = default!;

    /// <summary>
    /// Created in OnInitializedAsync; OnInput dereferences it unchecked, so it relies on
    /// initialization having run.
    /// </summary>
    private System.Timers.Timer? InputTimer { get; set; }
    [Inject]
    private ISearchApi SearchApi { get; init; } = default!;

    private bool ShowDeleteDialog { get; set; }
    #endregion

    /// <summary>
    /// async void because it is the timer's Elapsed handler; it runs on a thread-pool thread, not
    /// the renderer's. Users is cleared first, so a short filter empties the list but triggers no
    /// re-render here.
    /// </summary>
    internal async void LoadSearchedUsers(object? source, System.Timers.ElapsedEventArgs e)
    {
        Users.Clear();

        if (!string.IsNullOrWhiteSpace(FilterValue) && FilterValue.Length >= MIN_SEARCH_CHARS)
        {
            // TryCreate combines company, storage, culture LCID and the term; when it fails no
            // request is sent.
            if (InputValue != string.Empty && EvvitorUsersSearchOptions.TryCreate(GlobalState.Value.CurrentCompany.Id, GlobalState.Value.UserInfo!.CurrentStorage.Id, GlobalState.Value.CurrentCulture.LCID, InputValue!, out EvvitorUsersSearchOptions? options))
            {
                // Captured before the await so the stale-response check below has the term this
                // request used.
                var searchTerm = InputValue;
                var searchResponse = await SearchApi.GetUsersSearchResultAsync(options);

                // An older search that answers after a newer one is dropped.
                if (searchTerm != InputValue)
                {
                    return;
                }

                // On failure or missing values Users stays empty from the Clear above.
                if (!searchResponse.IsSuccessStatusCode || searchResponse.Content?.Values is null)
                {
                    Log.Warning("No users that containing the Search term {InputValue} has been found. Reason: {Reason}. Message: {Message}", InputValue, searchResponse.ReasonPhrase, searchResponse.RequestMessage);
                    return;
                }

                // Name falls back to first and last name trimmed: FirstName "Ana" with an empty
                // LastName gives "Ana ", then "Ana".
                Users = searchResponse.Content.Values.ConvertAll(x => new UserRef { Email = x.Document.Email, Name = x.Document.Name ?? $"{x.Document.FirstName} {x.Document.LastName}".Trim(), UserId = x.Document.Id });

                // InvokeAsync moves the re-render onto the renderer's context, since this code
                // runs on the timer thread.
                await InvokeAsync(StateHasChanged);
            }
        }
    }

    #region Actions


    protected override async Task OnInitializedAsync()
    {
        ShowUsers = false;
        // AutoReset false makes each Start fire once, so the Elapsed handler runs once per pause
        // in typing. Starting here runs it once about 300 ms after init, with an empty filter.
        InputTimer = new(INPUT_TIMEOUT);
        InputTimer.Elapsed += LoadSearchedUsers;
        InputTimer.AutoReset = false;
        InputTimer.Start();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The parent is notified only when the id is new, but the input is cleared and the dropdown
    /// hidden either way; ResetFilter then rebuilds Users.
    /// </summary>
    private async Task AddUser(UserRef user)
    {
        if (SelectedUsers is null)
        {
            return;
        }

        if (SelectedUsers.FirstOrDefault(x => x.UserId == user.UserId) is null)
        {
            SelectedUsers.Add(user);
            await OnUsersToInformChanged.InvokeAsync(SelectedUsers);
        }

        Users.Remove(user);
        InputValue = string.Empty;
        ShowUsers = false;
        ResetFilter();
    }

    /// <summary>
    /// The parent is notified only if the id was found; ShowDeleteDialog flips on every call, and
    /// the removed entry is put back into Users.
    /// </summary>
    private async Task DeleteUser(Guid userId)
    {
        UserRef? userToDelete = SelectedUsers.FirstOrDefault(x => x.UserId == userId);

        if (userToDelete is not null)
        {
            SelectedUsers.Remove(userToDelete);
            await OnUsersToInformChanged.InvokeAsync(SelectedUsers);
        }

        ShowDeleteDialog = !ShowDeleteDialog;
        Users.Add(userToDelete!);
    }

    /// <summary>
    /// Stop then Start resets the countdown: typing "ab" then "abc" within 300 ms yields a single
    /// search for "abc".
    /// </summary>
    private void OnInput(ChangeEventArgs args)
    {
        InputValue = (string)args.Value!;
        FilterValue = (string)args.Value;

        InputTimer!.Stop();
        InputTimer.Start();
    }

    private void ResetFilter()
    {
        // Users becomes a copy of AllUsers with entries equal to selected users removed, and both
        // text values are cleared.
        List<UserRef>? queryResults = AllUsers.Select(x => x).ToList();

        foreach (UserRef user in SelectedUsers)
        {
            UserRef? userToDelete = SelectedUsers.FirstOrDefault(u => u.UserId == user.UserId);

            if (userToDelete is not null)
            {
                queryResults.Remove(userToDelete);
            }
        }

        Users = queryResults;
        InputValue = string.Empty;
        FilterValue = string.Empty;
    }

    /// <summary>
    /// StateHasChanged is explicit because the outside-click path passes a plain Action, which does
    /// not re-render this component by itself.
    /// </summary>
    private void SetShowUsersToInform(bool set)
    {
        ShowUsers = set;
        StateHasChanged();
    }

    private async Task ValidateUser()
    {
        var userToInform = Users.Find(x => x.Email.Equals(InputValue, StringComparison.InvariantCultureIgnoreCase));

        if (userToInform is not null)
        {
            await AddUser(userToInform);
        }
        else
        {
            InputValue = string.Empty;
        }
        StateHasChanged();
    }
    #endregion;

    #region Rendering

    /// <summary>
    /// Sequence numbers are fixed per call site for Blazor's diffing; numbers 5 to 12 repeat once
    /// for each tag in the loop.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex flex-col justify-between");
        builder.OpenElement(2, "div");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "flex flex-wrap");
        foreach (UserRef selectedUser in SelectedUsers)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "mr-1 mb-1");
            builder.OpenComponent<Tag>(7);
            builder.AddComponentParameter(8, "Title", selectedUser.FullName);
            builder.AddComponentParameter(9, "Color", "trueGray");
            builder.AddComponentParameter(10, "EnableDelete", true);
            builder.AddComponentParameter(11, "Id", selectedUser.UserId);
            // The Tag's Id is the UserId, which DeleteUser receives.
            builder.AddComponentParameter(12, "OnDelete", EventCallback.Factory.Create<Guid>(this, DeleteUser));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "relative mt-2");
        builder.OpenComponent<OutsideHandleContainer>(15);
        builder.AddComponentParameter(16, "OnClickOutside", (Action)(() => SetShowUsersToInform(false)));
        // Rendered through BuildUserSearch, a separate fragment, so its sequence numbers start
        // again at 0.
        builder.AddAttribute(17, "ChildContent", (RenderFragment)BuildUserSearch);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildUserSearch(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        builder.AddAttribute(2, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => SetShowUsersToInform(true)));
        builder.AddAttribute(3, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, ValidateUser));
        builder.AddAttribute(4, "class", "mt-2 px-4 py-2 shadow outline-none text-sm border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md disabled:bg-gray-100");
        builder.AddAttribute(5, "name", "group");
        builder.AddAttribute(6, "id", "group");
        builder.AddAttribute(7, "type", "text");
        builder.AddAttribute(8, "placeholder", Localizer["ActionModal_Details_ToInform_Select_User_PlaceHolder"].Value);
        builder.AddAttribute(9, "autocomplete", "on");
        builder.AddAttribute(10, "value", BindConverter.FormatValue(InputValue));
        // Together with the value attribute and SetUpdatesAttributeName this mirrors a manual
        // two-way binding; OnInput also writes InputValue on each keystroke.
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, value => InputValue = value, InputValue));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        // The list shows only when there are options and the input has been focused without a
        // later outside click.
        if (Users.Any() && ShowUsers)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "role", "menu");
            builder.AddAttribute(14, "aria-orientation", "vertical");
            builder.AddAttribute(15, "tabindex", "-1");
            builder.AddAttribute(16, "class", "w-full mt-2 z-50 absolute rounded-lg bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "py-1 overflow-y-scroll max-h-28");
            builder.AddAttribute(19, "role", "none");
            builder.OpenElement(20, "ul");
            builder.AddAttribute(21, "class", "text-trueGray-500 text-sm");
            foreach (UserRef user in Users.ToList())
            {
                builder.OpenElement(22, "li");
                builder.AddAttribute(23, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
                // Each lambda captures its own loop variable, so a click adds exactly that entry.
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUser(user)));
                builder.AddContent(25, user.FullName);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
    #endregion
}
