/*
 * Lets the user pick participants from AllUsers by typing in a search box and clicking
 * suggestions, and shows each pick as a deletable tag. Edits go into a working list,
 * SelectedUsersIntern, which starts as a copy of the parent's CurrentlySelectedUsers. In inline
 * mode every add or removal is reported to OnUsersChanged at once. In dropdown mode edits stay
 * local until Save, the working list is reseeded whenever the dropdown toggles, and Delete reports
 * an empty selection immediately.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public class ParticipantFilter : ComponentBase
{
    /// <summary>
    /// Holds the last list the parent passed in. The getter of CurrentlySelectedUsers returns it,
    /// so the toggle button and the reset logic read the parent's committed selection, not the
    /// working one.
    /// </summary>
    private List<UserRef> _initialUsers
    { get; set; } = new();

    [Parameter]
    public IEnumerable<UserRef> AllUsers { get; init; } = Enumerable.Empty<UserRef>();

    /// <summary>
    /// Null is stored as an empty list. The working list is reseeded only when the incoming items
    /// differ from the stored ones, so a parent re-render that passes an equal list keeps unsaved
    /// edits. For example, with stored [A,B], working [A,B,C] and incoming [A,B], the working list
    /// stays [A,B,C].
    /// </summary>
    [Parameter]
    public List<UserRef> CurrentlySelectedUsers
    {
        get => _initialUsers;
        set
        {
            var newValue = value ?? new List<UserRef>();
            if (!_initialUsers.SequenceEqual(newValue))
            {
                // The working list is a copy, so local adds and removals do not change the
                // parent's list.
                SelectedUsersIntern = new List<UserRef>(newValue);
            }

            _initialUsers = newValue;
        }
    }

    /// <summary>
    /// Each method that invokes this callback passes the working list object itself, not a copy.
    /// </summary>
    [Parameter]
    public EventCallback<List<UserRef>> OnUsersChanged { get; init; } = default!;

    /// <summary>
    /// When true, the tags and search box render directly and each change is reported at once. When
    /// false, they sit inside a Dropdown with Delete and Save buttons.
    /// </summary>
    [Parameter]
    public bool ShowAsInline { get; set; } = false;

    /// <summary>
    /// Null until the dropdown has rendered and not captured in inline mode, which is why callers
    /// use null-conditional calls.
    /// </summary>
    private Evvitor.Base.Components.Dropdown? DropdownRef
    { get; set; }

    /// <summary>
    /// Reads the parent's committed list, so the button's active style shows saved choices rather
    /// than pending edits.
    /// </summary>
    private bool FilterIsSelected
        => CurrentlySelectedUsers.Count > 0;

    /// <summary>
    /// The current search text. Null, empty or whitespace yields no suggestions, which hides the
    /// suggestion menu.
    /// </summary>
    private string? FilterValue
    { get; set; }

    /// <summary>
    /// The Guid suffix keeps the label's for value and the input's id unique when several instances
    /// render on one page.
    /// </summary>
    private string _participantInputId
        = $"participantInput{Guid.NewGuid()}";

    /// <summary>
    /// The working selection, shown as tags and left out of the suggestions. Adds and removals
    /// change it in place; a reseed or reset replaces it with a fresh copy.
    /// </summary>
    private List<UserRef> SelectedUsersIntern
    { get; set; } = new();

    [Inject]
    private Evvitor.App.Navigator.UI.Services.IDateService DateService
    { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService
    { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer
    { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher
    { get; set; } = default!;

    /// <summary>
    /// Appends the clicked suggestion and clears the search text, which empties the suggestion list
    /// on the next render. StateHasChanged runs before the parent is awaited, so the new tag shows
    /// while the callback is still pending. There is no duplicate check here, because suggestions
    /// already leave out selected UserIds.
    /// </summary>
    private async Task AddUser(
        UserRef user,
        bool immediateCallback)
    {
        SelectedUsersIntern.Add(user);
        FilterValue = string.Empty;

        StateHasChanged();

        if (immediateCallback)
        {
            await OnUsersChanged.InvokeAsync(SelectedUsersIntern);
        }
    }

    /// <summary>
    /// Matches FilterValue as a case-insensitive substring of FullName or Email, with a null field
    /// counting as no match, then drops anyone whose UserId is already in the working list. For
    /// example, filter "ann" matches FullName "Joanna Lee", but the result is empty if that user is
    /// already a tag. The menu displays Name, not FullName.
    /// </summary>
    private List<UserRef> GetUsersByFilterValue()
    {
        if (string.IsNullOrWhiteSpace(FilterValue))
        {
            return new List<UserRef>();
        }

        List<UserRef> response;

        response = AllUsers
                    .Where(user =>
                            (user.FullName?.Contains(FilterValue, StringComparison.OrdinalIgnoreCase) ?? false)
                            ||
                            (user.Email?.Contains(FilterValue, StringComparison.OrdinalIgnoreCase) ?? false)
                    )
                    .Where(user => !SelectedUsersIntern.Any(userIn => userIn.UserId == user.UserId))
                    .ToList();

        return response;
    }

    /// <summary>
    /// Escape clears the search text, so the next render shows no suggestions.
    /// </summary>
    private void KeyPressed(KeyboardEventArgs keybordEventsArgs)
    {
        if (keybordEventsArgs.Key == "Escape")
        {
            FilterValue = string.Empty;
        }
    }

    /// <summary>
    /// Clears the working list and reports the empty list at once, even in dropdown mode, where tag
    /// removals otherwise wait for Save.
    /// </summary>
    private async Task OnDeleteAsync()
    {
        DropdownRef?.HideDropdown();
        SelectedUsersIntern.Clear();
        FilterValue = string.Empty;

        await OnUsersChanged.InvokeAsync(SelectedUsersIntern);
    }

    /// <summary>
    /// Removes the tagged user by UserId. An unknown id changes nothing, but if immediateCallback
    /// is true the unchanged list is still reported.
    /// </summary>
    private async Task OnDeleteUserTag(
        Guid userId,
        bool immediateCallback)
    {
        var user
            = SelectedUsersIntern.Find(x => x.UserId == userId);

        if (user is not null)
        {
            SelectedUsersIntern.Remove(user);
        }

        if (immediateCallback)
        {
            await OnUsersChanged.InvokeAsync(SelectedUsersIntern);
        }
    }

    /// <summary>
    /// Fires on each keystroke, so suggestions update while the user types rather than only when
    /// the input commits.
    /// </summary>
    private void OnInput(ChangeEventArgs args)
    {
        FilterValue = args.Value?.ToString();
    }

    /// <summary>
    /// Hands the working selection to the parent; in dropdown mode this is the only point where
    /// adds and tag removals are passed on. It is taken before the dropdown closes, because closing
    /// runs ResetFilterState, which drops the working selection.
    /// </summary>
    private async Task OnSaveAsync()
    {
        var selection = SelectedUsersIntern;
        DropdownRef?.HideDropdown();
        await OnUsersChanged.InvokeAsync(selection);
    }

    /// <summary>
    /// Wired to the Dropdown's OnToggle. It discards pending edits by copying the parent's
    /// committed list back into the working list, and clears the search text. StateHasChanged goes
    /// through InvokeAsync so it runs on the renderer's dispatcher.
    /// </summary>
    private async Task ResetFilterState()
    {
        SelectedUsersIntern = new List<UserRef>(CurrentlySelectedUsers);
        FilterValue = string.Empty;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Sequence numbers are fixed literals tied to each source location, 1–49 for inline and 50–120
    /// for the dropdown, so the renderer can match frames between renders. Loops reuse the same
    /// numbers for every item.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        if (ShowAsInline)
        {
            BuildInlineFilter(builder);
        }
        else
        {
            builder.OpenComponent<Dropdown>(50);
            // Each toggle the Dropdown reports resets the working state from the parent's list.
            builder.AddComponentParameter(51, "OnToggle", EventCallback.Factory.Create(this, ResetFilterState));
            builder.AddAttribute(52, "Toggle", (RenderFragment)BuildDropdownToggle);
            builder.AddAttribute(61, "Content", (RenderFragment)BuildDropdownContent);
            // Stores the Dropdown instance so that Save and Delete can close it.
            builder.AddComponentReferenceCapture(120, value => DropdownRef = (Dropdown)value);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void BuildInlineFilter(RenderTreeBuilder builder)
    {
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "bg-trueGray-100 px-4 py-2 space-y-2");

        builder.OpenElement(3, "label");
        builder.AddAttribute(4, "class", "font-bold text-trueGray-800");
        builder.AddAttribute(5, "for", _participantInputId);
        builder.AddContent(6, (string)Localizer["FilterBar_Assignee"]);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n");

        builder.OpenElement(8, "div");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "flex flex-wrap");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "mr-1 mb-1");
        foreach (var selectedUser in SelectedUsersIntern)
        {
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "dynamicNode");
            builder.OpenComponent<Tag>(15);
            builder.AddComponentParameter(16, "Id", selectedUser.UserId);
            builder.AddComponentParameter(17, "Color", "blue");
            builder.AddComponentParameter(18, "Title", selectedUser.Name);
            builder.AddComponentParameter(19, "HoverTitle", selectedUser.Name);
            builder.AddComponentParameter(20, "EnableDelete", true);
            // Removing a tag in inline mode notifies the parent immediately.
            builder.AddComponentParameter(21, "OnDelete", EventCallback.Factory.Create<Guid>(this, value => OnDeleteUserTag(value, true)));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(22, "\n");

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "dynamicNode relative");
        builder.OpenElement(25, "input");
        // oninput drives live filtering. The onchange binder below also writes FilterValue when
        // the input commits.
        builder.AddAttribute(26, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        builder.AddAttribute(27, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPressed));
        builder.AddAttribute(28, "class", "px-4 py-2 shadow outline-none text-sm border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md");
        builder.AddAttribute(29, "name", "group");
        builder.AddAttribute(30, "type", "text");
        builder.AddAttribute(31, "placeholder", (string)Localizer["FilterBar_SearchUserPlaceholder"]);
        builder.AddAttribute(32, "id", _participantInputId);
        builder.AddAttribute(33, "autocomplete", "on");
        builder.AddAttribute(34, "value", BindConverter.FormatValue(FilterValue));
        builder.AddAttribute(35, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => FilterValue = value, FilterValue));
        // Tells the renderer that the binder updates the value attribute, which keeps the DOM
        // value in step with FilterValue.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        // The match list is computed twice per render: once to decide whether to show the menu and
        // once to fill it.
        if (GetUsersByFilterValue().Any())
        {
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "role", "menu");
            builder.AddAttribute(38, "aria-orientation", "vertical");
            builder.AddAttribute(39, "tabindex", "-1");
            builder.AddAttribute(40, "class", "w-full mt-2 z-50 absolute rounded-md bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "py-1 overflow-y-scroll max-h-28");
            builder.AddAttribute(43, "role", "none");
            builder.OpenElement(44, "ul");
            builder.AddAttribute(45, "class", "text-trueGray-500 text-sm");
            foreach (var user in GetUsersByFilterValue())
            {
                builder.OpenElement(46, "li");
                // Clicking a suggestion in inline mode adds the user and reports the change at
                // once.
                builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUser(user, true)));
                builder.AddAttribute(48, "class", " block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
                builder.AddContent(49, user.Name);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildDropdownToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(53, "button");
        builder.AddAttribute(54, "type", "button");
        // The active style and the counter both read CurrentlySelectedUsers, so pending dropdown
        // edits don't change the button until they are saved.
        builder.AddAttribute(55, "class", "relative btn btn--white w-full whitespace-nowrap " + (FilterIsSelected ? "btn--white-active" : ""));
        builder.OpenElement(56, "span");
        builder.AddContent(57, (string)Localizer["FilterBar_Assignee"]);
        builder.CloseElement();
        builder.AddMarkupContent(58, "\n");
        builder.OpenComponent<FilterCounter>(59);
        builder.AddComponentParameter(60, "Count", CurrentlySelectedUsers.Count);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildDropdownContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "px-4 py-3 space-y-3 w-72 max-w-full");

        builder.OpenElement(64, "div");
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "flex flex-wrap");
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "mr-1 mb-1");
        foreach (var selectedUser in SelectedUsersIntern)
        {
            builder.OpenElement(69, "span");
            builder.AddAttribute(70, "class", "dynamicNode");
            builder.OpenComponent<Tag>(71);
            builder.AddComponentParameter(72, "Id", selectedUser.UserId);
            builder.AddComponentParameter(73, "Color", "trueGray");
            builder.AddComponentParameter(74, "Title", selectedUser.Name);
            builder.AddComponentParameter(75, "HoverTitle", selectedUser.Name);
            builder.AddComponentParameter(76, "EnableDelete", true);
            // Passing false keeps a dropdown tag removal local until Save.
            builder.AddComponentParameter(77, "OnDelete", EventCallback.Factory.Create<Guid>(this, value => OnDeleteUserTag(value, false)));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(78, "\n");

        builder.OpenElement(79, "div");
        builder.AddAttribute(80, "class", "dynamicNode mt-4 relative");
        builder.OpenElement(81, "input");
        builder.AddAttribute(82, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        builder.AddAttribute(83, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPressed));
        builder.AddAttribute(84, "class", "px-4 py-2 shadow outline-none text-sm border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md");
        builder.AddAttribute(85, "name", "group");
        builder.AddAttribute(86, "type", "text");
        builder.AddAttribute(87, "placeholder", (string)Localizer["FilterBar_SearchUserPlaceholder"]);
        builder.AddAttribute(88, "id", _participantInputId);
        builder.AddAttribute(89, "autocomplete", "on");
        builder.AddAttribute(90, "value", BindConverter.FormatValue(FilterValue));
        builder.AddAttribute(91, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => FilterValue = value, FilterValue));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        if (GetUsersByFilterValue().Any())
        {
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "role", "menu");
            builder.AddAttribute(94, "aria-orientation", "vertical");
            builder.AddAttribute(95, "tabindex", "-1");
            builder.AddAttribute(96, "class", "w-full mt-2 z-50 absolute rounded-md bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200");
            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "py-1 overflow-y-scroll max-h-28");
            builder.AddAttribute(99, "role", "none");
            builder.OpenElement(100, "ul");
            builder.AddAttribute(101, "class", "text-trueGray-500 text-sm");
            foreach (var user in GetUsersByFilterValue())
            {
                builder.OpenElement(102, "li");
                // Suggestions in dropdown mode are added locally without notifying the parent.
                builder.AddAttribute(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUser(user, false)));
                builder.AddAttribute(104, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
                builder.AddContent(105, user.Name);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(106, "\n");

        builder.OpenElement(107, "div");
        builder.AddAttribute(108, "class", "flex justify-between");
        builder.OpenElement(109, "button");
        // The Delete button clears the selection and commits it immediately.
        builder.AddAttribute(110, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteAsync));
        builder.AddAttribute(111, "type", "button");
        builder.AddAttribute(112, "class", "btn");
        builder.AddContent(113, (string)Localizer["FilterBar_Delete"]);
        builder.CloseElement();
        builder.AddMarkupContent(114, "\n");
        builder.OpenElement(115, "button");
        // The Save button hands the working list to the parent.
        builder.AddAttribute(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveAsync));
        builder.AddAttribute(117, "type", "button");
        builder.AddAttribute(118, "class", "btn btn--dark");
        builder.AddContent(119, (string)Localizer["FilterBar_Save"]);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
