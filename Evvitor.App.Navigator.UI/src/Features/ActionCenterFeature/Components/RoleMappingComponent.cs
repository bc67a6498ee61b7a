/*
 * Renders a text input that searches users as the operator types and offers the matches as a
 * clickable list. Choosing a match reports it to the parent as the assignment for the executive
 * role. OnInput stores the text and restarts a one-shot timer, so LoadSearchedUsers runs only once
 * typing pauses. LoadSearchedUsers queries the search API and swaps the results into
 * AssignedToPossibleUsers on the renderer's dispatcher. BuildRenderTree shows the list only while
 * it has entries, and SelectUser empties it, builds a new RoleAssignment and raises
 * OnMappingInput.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
public class RoleMappingComponent : ComponentBase
{
    /// <summary>
    /// Debounce delay in milliseconds; each keystroke restarts the full 300 ms wait.
    /// </summary>
    private const int        IntervalTimer = 300;

    [Parameter]
    public Guid ExecutiveRoleId { get; set; }

    /// <summary>
    /// Text shown in the input; unlike FilterValue it is also overwritten by SelectUser with the
    /// chosen user's name and written by the onchange binder.
    /// </summary>
    public string? InputValue { get; set; }

    [Parameter]
    public EventCallback<RoleAssignment> OnMappingInput { get; init; }

    /// <summary>
    /// Term the next search runs on; only OnInput sets it, so picking a user does not start a new
    /// search.
    /// </summary>
    private string? FilterValue { get; set; }

    [Inject]
    private IState<GlobalState> GlobalState    { get; init; } = default!;

    /// <summary>
    /// Created in OnInitializedAsync; OnInput relies on it being set by then.
    /// </summary>
    private System.Timers.Timer? InputTimer    { get; set; }

    [Inject]
    private ISearchApi SearchApi               { get; init; } = default!;

    [Inject]
    private IDateService DateService           { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher             { get; set; } = default!;

    /// <summary>
    /// Current suggestions; when empty the dropdown is not rendered.
    /// </summary>
    private List<UserRef> AssignedToPossibleUsers { get; set; } = new List<UserRef>();

    /// <summary>
    /// Last selection; SelectUser replaces it rather than editing it, and OnInput sends it
    /// unchanged on each keystroke.
    /// </summary>
    private RoleAssignment RoleAssignment      { get; set; } = new RoleAssignment();

    protected override async Task OnInitializedAsync()
    {
        InputTimer           = new System.Timers.Timer(IntervalTimer);
        InputTimer.Elapsed  += LoadSearchedUsers;
        // With AutoReset off the timer fires once per Start, so a burst of keystrokes yields one
        // search 300 ms after the last one.
        InputTimer.AutoReset = false;
        // This first tick runs with FilterValue still null and only empties the list.
        InputTimer.Start();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Timer Elapsed handler, so it runs off the renderer's dispatcher and no caller awaits it.
    /// </summary>
    private async void LoadSearchedUsers(Object? source, System.Timers.ElapsedEventArgs e)
    {
        AssignedToPossibleUsers.Clear();

        // A term shorter than three characters, such as "ab", stops here with the list already
        // emptied, so the dropdown disappears on the next render.
        if (string.IsNullOrWhiteSpace(FilterValue) || FilterValue.Length < 3)
        {
            return;
        }

        // TryCreate builds the query from the current company, the user's storage, the culture
        // LCID and the term; when it returns false no search is made.
        if (FilterValue != string.Empty
         && EvvitorUsersSearchOptions.TryCreate(GlobalState.Value.CurrentCompany.Id,
                                               GlobalState.Value.UserInfo.CurrentStorage.Id,
                                               GlobalState.Value.CurrentCulture.LCID,
                                               FilterValue,
                                               out var options))
        {
            // Captured before the await so the result can be checked against whatever FilterValue
            // holds when the response arrives.
            var searchTerm = FilterValue;
            var response = await SearchApi.GetUsersSearchResultAsync(options);

            // A failed status or a missing Values collection is logged and leaves the list empty.
            if (!response.IsSuccessStatusCode || response.Content?.Values == null)
            {
                Serilog.Log.Warning("No users that containing the Search term {InputValue} has been found. Reason: {Reason}. Message: {Message}",
                                    InputValue,
                                    response.ReasonPhrase,
                                    response.RequestMessage);
                return;
            }

            // When the document has no Name, first and last name are joined by a space and
            // trimmed, so a missing part leaves no stray space.
            var users = response.Content.Values.ConvertAll(x => new UserRef() { UserId = x.Document.Id,
                                                                                Name   = x.Document.Name ?? $"{x.Document.FirstName} {x.Document.LastName}".Trim(),
                                                                                Email  = x.Document.Email, });

            // Marshalled to the renderer's dispatcher before touching the list and rendering.
            await InvokeAsync(() =>
            {
                // An older search that answers after a newer one is dropped.
                if (searchTerm != FilterValue)
                {
                    return;
                }

                AssignedToPossibleUsers.Clear();
                AssignedToPossibleUsers.AddRange(users);
                // Needed because this update comes from the timer rather than from a UI event the
                // renderer is already handling.
                StateHasChanged();
            });
        }
    }

    /// <summary>
    /// Bound to oninput, so it runs on every keystroke.
    /// </summary>
    private async Task OnInput(ChangeEventArgs args)
    {
        InputValue  = (string?)args.Value;
        FilterValue = (string?)args.Value;

        // The parent is told about the previous RoleAssignment, unchanged, before any new search
        // result exists.
        await OnMappingInput.InvokeAsync(RoleAssignment);
        // Stopping before starting restarts the countdown and drops a pending tick, so only the
        // pause after the last keystroke triggers a search.
        InputTimer!.Stop();
        InputTimer.Start();
    }

    private async Task SelectUser(UserRef user)
    {
        // Emptying the list closes the dropdown on the re-render below.
        AssignedToPossibleUsers.Clear();

        // A new instance, so a parent still holding the earlier assignment keeps its values.
        RoleAssignment = new RoleAssignment() { AssignedRole = ExecutiveRoleId,
                                                User         = user, };
        // Changes only the displayed text; FilterValue keeps the typed term, so no further search
        // starts.
        InputValue = user.FullName;
        await OnMappingInput.InvokeAsync(RoleAssignment);
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, args => OnInput(args)));
        builder.AddAttribute(2, "class", "px-4 py-2 shadow outline-none text-sm border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md");
        builder.AddAttribute(3, "name", "group");
        builder.AddAttribute(4, "type", "text");
        builder.AddAttribute(5, "placeholder", (string)Localizer["FilterBar_SearchUserPlaceholder"]);
        builder.AddAttribute(6, "autocomplete", "on");
        builder.AddAttribute(7, "value", BindConverter.FormatValue(InputValue));
        // The onchange binder also writes InputValue, and SetUpdatesAttributeName tells the
        // renderer that this binding keeps the value attribute in sync.
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, value => InputValue = value, InputValue));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        // With no suggestions only the input is rendered.
        if (!AssignedToPossibleUsers.Any())
        {
            return;
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "role", "menu");
        builder.AddAttribute(11, "aria-orientation", "vertical");
        builder.AddAttribute(12, "tabindex", "-1");
        builder.AddAttribute(13, "class", "w-full mt-2 z-50 absolute rounded-lg bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "py-1 overflow-y-scroll max-h-28");
        builder.AddAttribute(16, "role", "none");

        builder.OpenElement(17, "ul");
        builder.AddAttribute(18, "class", "text-trueGray-500 text-sm");

        foreach (var user in AssignedToPossibleUsers)
        {
            // The sequence numbers stay the same on every pass, because they mark code positions,
            // not items; the lambda on the next line captures this pass's user.
            builder.OpenElement(19, "li");
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectUser(user)));
            builder.AddAttribute(21, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
            builder.AddContent(22, user.FullName);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
