/*
 * Renders a Blazor filter for choosing two lists of users, authors and responsibles, either inline
 * or inside a dropdown with Delete and Save buttons. The parent supplies the pool of users and the
 * published selection. The component copies that selection into SelectedAssigneesIntern, edits the
 * copy, and reports it through OnUsersChanged. Typing into a search box narrows AllUsers by name
 * or email, leaving out users already chosen, and clicking a suggestion adds that user as a tag.
 * Inline mode notifies the parent on each add or tag removal, while dropdown mode keeps edits
 * staged until Save or Delete, and each toggle or parameter set reloads the copy from the
 * parameter.
 */
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

/// <summary>
/// Keeps the staged selection and the two search texts as component state. The toggle button's
/// highlight and badge read the parameter rather than the staged copy, so they only show what was
/// last published.
/// </summary>
[Authorize]
public class AssigneeFilter : ComponentBase
{
  /// <summary>
  /// Shared by all four search inputs across both layouts.
  /// </summary>
  private const string InputCssClass = "px-4 py-2 shadow outline-none text-sm border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md";
  /// <summary>
  /// Applied to the suggestion menu, which is positioned absolutely under its input; the wrapper
  /// around each input carries the 'relative' class.
  /// </summary>
  private const string MenuCssClass = "w-full mt-2 z-50 absolute rounded-md bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200";

  /// <summary>
  /// Each instance gets a fresh Guid suffix, so label 'for' targets stay unique when several of
  /// these filters render on one page. Both layouts use the same id, and only one layout renders at
  /// a time.
  /// </summary>
  private readonly string _authorInputId = $"authorInput{Guid.NewGuid()}";
  private readonly string _responsibleInputId = $"responsibleInput{Guid.NewGuid()}";

  /// <summary>
  /// Pool searched by both suggestion lists. It defaults to empty, so no suggestions appear until
  /// the parent passes users.
  /// </summary>
  [Parameter]
  public IEnumerable<UserRef> AllUsers { get; init; } = Enumerable.Empty<UserRef>();

  [Inject]
  private IDateService DateService { get; set; }

  /// <summary>
  /// Published selection, owned by the parent and never written here. It is read for the highlight
  /// and the badge, and copied into SelectedAssigneesIntern on every parameter set and on every
  /// dropdown toggle.
  /// </summary>
  [Parameter]
  public Assignees CurrentlySelectedAssignees { get; init; } = new();

  [Inject]
  private Fluxor.IDispatcher Dispatcher { get; set; }

  [Inject]
  private IStringLocalizer<SharedResources> Localizer { get; set; }

  [Inject]
  private INavigationService NavigationService { get; set; }

  /// <summary>
  /// Receives the staged selection. In inline mode it fires after each add or tag removal; in
  /// dropdown mode it fires on Save or Delete.
  /// </summary>
  [Parameter]
  public EventCallback<Assignees> OnUsersChanged { get; init; }

  /// <summary>
  /// Current author search text; a null or whitespace value yields no suggestions. It is set on
  /// every keystroke and emptied after a pick, on Escape, and on delete.
  /// </summary>
  private string AuthorFilterValue { get; set; }

  /// <summary>
  /// Set only when the dropdown branch renders, so it stays null in inline mode; every caller uses
  /// ?. before HideDropdown.
  /// </summary>
  private Evvitor.Base.Components.Dropdown DropdownRef { get; set; }
  /// <summary>
  /// True when the published selection has at least one user in either list; drives the active
  /// style of the toggle button.
  /// </summary>
  private bool FilterIsSelected => CurrentlySelectedAssignees.Responsibles.Count > 0 || CurrentlySelectedAssignees.Authors.Count > 0;

  private string ResponsibleFilterValue { get; set; }

  /// <summary>
  /// Staged working copy that the tags and the suggestion exclusion read. Each edit assigns a new
  /// record built with a with-expression instead of setting properties on the current one.
  /// </summary>
  private Assignees SelectedAssigneesIntern { get; set; } = new();

  /// <summary>
  /// Chooses the render branch: true gives always-visible inputs whose edits publish at once; false
  /// gives the dropdown with staged edits and a Save button.
  /// </summary>
  [Parameter]
  public bool ShowAsInline { get; set; }

  /// <summary>
  /// Sum of both published lists, passed to FilterCounter. For example, 2 authors and 1 responsible
  /// give 3, and a user who is in both lists counts twice.
  /// </summary>
  private int TotalAssigneeCount => CurrentlySelectedAssignees.Authors.Count + CurrentlySelectedAssignees.Responsibles.Count;

  /// <summary>
  /// Lets a parent empty the staged lists and search texts and hide the dropdown without receiving
  /// a callback. The badge still reads CurrentlySelectedAssignees, and the next parameter set or
  /// toggle restores the copy from it.
  /// </summary>
  public async Task ClearFiltersWithoutInvokeAsync() => await OnDeleteAsync(false);

  protected override void OnParametersSet()
  {
    // Runs whenever the parent re-renders this component with parameters. At that point any
    // unsaved dropdown edits are replaced by the parent's selection.
    SelectedAssigneesIntern = CurrentlySelectedAssignees;
    base.OnParametersSet();
  }

  /// <summary>
  /// Appends the picked user to the staged authors. The suggestion list already leaves out staged
  /// authors by UserId, so the same user cannot be offered twice. The inline menu passes true for
  /// immediateCallback; the dropdown menu passes false.
  /// </summary>
  private async Task AddUserToAuthors(UserRef user, bool immediateCallback)
  {
    SelectedAssigneesIntern = SelectedAssigneesIntern with
    {
      Authors = SelectedAssigneesIntern.Authors.Add(user)
    };

    // An empty search text makes GetUsersByAuthorFilterValue return nothing, which removes the
    // suggestion menu and also clears the bound input.
    AuthorFilterValue = string.Empty;
    // Renders now, before the parent callback is awaited, so the new tag and the emptied box show
    // without waiting on the parent.
    StateHasChanged();

    if(immediateCallback)
    {
      await OnUsersChanged.InvokeAsync(SelectedAssigneesIntern);
    }
  }

  /// <summary>
  /// Same flow as AddUserToAuthors, applied to the responsibles list and the responsible search
  /// text.
  /// </summary>
  private async Task AddUserToResponsibles(UserRef user, bool immediateCallback)
  {
    SelectedAssigneesIntern = SelectedAssigneesIntern with
    {
      Responsibles = SelectedAssigneesIntern.Responsibles.Add(user)
    };

    ResponsibleFilterValue = string.Empty;
    StateHasChanged();

    if(immediateCallback)
    {
      await OnUsersChanged.InvokeAsync(SelectedAssigneesIntern);
    }
  }

  private List<UserRef> GetUsersByAuthorFilterValue()
  {
    if(string.IsNullOrWhiteSpace(AuthorFilterValue))
    {
      return new List<UserRef>();
    }

    return AllUsers
       .Where(user => (user.FullName?.Contains(AuthorFilterValue, StringComparison.OrdinalIgnoreCase) ?? false)
        || (user.Email?.Contains(AuthorFilterValue, StringComparison.OrdinalIgnoreCase) ?? false))
       .Where(user => !SelectedAssigneesIntern.Authors.Any(userIn => userIn.UserId == user.UserId))
       .ToList();
  }

  /// <summary>
  /// Mirror of GetUsersByAuthorFilterValue for the responsible query. The exclusion checks staged
  /// responsibles only, so a user who is already an author can still be offered here.
  /// </summary>
  private List<UserRef> GetUsersByResponsibleFilterValue()
  {
    if(string.IsNullOrWhiteSpace(ResponsibleFilterValue))
    {
      return new List<UserRef>();
    }

    return AllUsers
       .Where(user => (user.FullName?.Contains(ResponsibleFilterValue, StringComparison.OrdinalIgnoreCase) ?? false)
        || (user.Email?.Contains(ResponsibleFilterValue, StringComparison.OrdinalIgnoreCase) ?? false))
       .Where(user => !SelectedAssigneesIntern.Responsibles.Any(userIn => userIn.UserId == user.UserId))
       .ToList();
  }

  /// <summary>
  /// Escape empties the author query, and the re-render that follows the event removes the menu.
  /// Other keys are ignored here because oninput already tracks the text.
  /// </summary>
  private void KeyPressedAuthorSearch(KeyboardEventArgs keyboardEventArgs)
  {
    if(keyboardEventArgs.Key == "Escape")
    {
      AuthorFilterValue = string.Empty;
    }
  }

  /// <summary>
  /// Escape handling for the responsible query, the same as for authors.
  /// </summary>
  private void KeyPressedResponsibleSearch(KeyboardEventArgs keyboardEventsArgs)
  {
    if(keyboardEventsArgs.Key == "Escape")
    {
      ResponsibleFilterValue = string.Empty;
    }
  }

  /// <summary>
  /// Empties both staged lists and both queries. With invokeCallback true, as from the Delete
  /// button, the parent receives the empty selection at once, even in dropdown mode without Save.
  /// ClearFiltersWithoutInvokeAsync passes false.
  /// </summary>
  private async Task OnDeleteAsync(bool invokeCallback = true)
  {
    // Hides the dropdown first. In inline mode DropdownRef is null and this step does nothing.
    DropdownRef?.HideDropdown();
    SelectedAssigneesIntern = SelectedAssigneesIntern with
    {
      Authors = SelectedAssigneesIntern.Authors.Clear(),
      Responsibles = SelectedAssigneesIntern.Responsibles.Clear()
    };
    ResponsibleFilterValue = string.Empty;
    AuthorFilterValue = string.Empty;
    if(invokeCallback)
    {
      await OnUsersChanged.InvokeAsync(SelectedAssigneesIntern);
    }
  }

  /// <summary>
  /// Removes the staged author whose UserId matches the Guid the tag reports; Remove is passed the
  /// instance that Find returned. Inline tags pass true so the parent hears of the removal at once;
  /// dropdown tags pass false.
  /// </summary>
  private async Task OnDeleteAuthorTag(Guid userId, bool immediateCallback)
  {
    var toRemove = SelectedAssigneesIntern.Authors.Find(x => x.UserId == userId);
    SelectedAssigneesIntern = toRemove != null ? SelectedAssigneesIntern with
    {
      Authors = SelectedAssigneesIntern.Authors.Remove(toRemove)
    } : new();

    if(immediateCallback)
    {
      await OnUsersChanged.InvokeAsync(SelectedAssigneesIntern);
    }
  }

  /// <summary>
  /// Removes the matching staged responsible. If none matches, the staged selection is left as it
  /// is, and the callback still fires when immediateCallback is true.
  /// </summary>
  private async Task OnDeleteResponsibleTag(Guid userId, bool immediateCallback)
  {
    var toRemove = SelectedAssigneesIntern.Responsibles.Find(x => x.UserId == userId);
    if(toRemove != null)
    {
      SelectedAssigneesIntern = SelectedAssigneesIntern with
      {
        Responsibles = SelectedAssigneesIntern.Responsibles.Remove(toRemove)
      };
    }

    if(immediateCallback)
    {
      await OnUsersChanged.InvokeAsync(SelectedAssigneesIntern);
    }
  }

  /// <summary>
  /// Fires on every keystroke, so suggestions follow the text as it is typed. A null event value
  /// leaves the query null, which the search treats as empty.
  /// </summary>
  private void OnInputAuthorSearch(ChangeEventArgs args)
  {
    AuthorFilterValue = args.Value?.ToString();
  }

  /// <summary>
  /// Keystroke handler for the responsible query, the same as for authors.
  /// </summary>
  private void OnInputResponsibleSearch(ChangeEventArgs args)
  {
    ResponsibleFilterValue = args.Value?.ToString();
  }

  /// <summary>
  /// Publishes the staged selection. This is the only way dropdown-mode edits reach the parent. It is taken
  /// before the dropdown closes, because closing runs ResetFilterState, which drops the staged selection.
  /// </summary>
  private async Task OnSaveAsync()
  {
    var selection = SelectedAssigneesIntern;
    // The Save button exists only in the dropdown branch, so DropdownRef is normally set when this
    // runs.
    DropdownRef?.HideDropdown();

    await OnUsersChanged.InvokeAsync(selection);
  }

  /// <summary>
  /// Bound to the dropdown's OnToggle. It discards staged edits by reloading the copy from the
  /// published selection and empties the responsible query. InvokeAsync runs StateHasChanged on the
  /// component's dispatcher.
  /// </summary>
  private async Task ResetFilterState()
  {
    SelectedAssigneesIntern = CurrentlySelectedAssignees;
    ResponsibleFilterValue = string.Empty;
    await InvokeAsync(StateHasChanged);
  }

  /// <summary>
  /// Draws one of two layouts inside an outer div. Sequence numbers are fixed per source position,
  /// and elements inside loops reuse theirs on each pass, which lets the renderer diff repeated
  /// tags and list items. The two branches use separate number ranges.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    // Inline layout. Tags are blue, and both tag deletes and suggestion clicks pass true, so each
    // change reaches OnUsersChanged at once; there are no Save or Delete buttons.
    if(ShowAsInline)
    {
      builder.OpenElement(1, "div");
      builder.AddAttribute(2, "class", "bg-trueGray-100 px-4 py-2 space-y-2");
      builder.OpenElement(3, "label");
      builder.AddAttribute(4, "class", "font-bold text-trueGray-800");
      builder.AddContent(5, Localizer["FilterBar_Assignee"].Value);
      builder.CloseElement();
      builder.AddMarkupContent(6, "\r\n            ");

      // Authors
      builder.OpenElement(7, "div");
      builder.AddAttribute(8, "class", "dynamicNode relative");
      builder.OpenElement(9, "label");
      builder.AddAttribute(10, "for", _authorInputId);
      builder.AddAttribute(11, "class", "block text-xs text-trueGray-400");
      builder.AddContent(12, Localizer["UserFilter_InputLabel_Authors"].Value);
      builder.CloseElement();
      builder.AddMarkupContent(13, "\r\n                ");
      builder.OpenElement(14, "div");
      builder.OpenElement(15, "div");
      builder.AddAttribute(16, "class", "flex flex-wrap");
      builder.OpenElement(17, "div");
      builder.AddAttribute(18, "class", "mr-1 mb-1");
      // One deletable tag per staged author. Tags are built from the staged copy, so a removal
      // shows before the parent answers.
      foreach(var author in SelectedAssigneesIntern.Authors)
      {
        builder.OpenElement(19, "span");
        builder.AddAttribute(20, "class", "dynamicNode");
        builder.OpenComponent<Evvitor.Base.Components.Tag>(21);
        builder.AddComponentParameter(22, "Id", author.UserId);
        builder.AddComponentParameter(23, "Color", "blue");
        builder.AddComponentParameter(24, "Title", author.Name);
        builder.AddComponentParameter(25, "HoverTitle", author.Name);
        builder.AddComponentParameter(26, "EnableDelete", true);
        // The tag reports a Guid, which OnDeleteAuthorTag matches against UserId.
        builder.AddComponentParameter(27, "OnDelete", EventCallback.Factory.Create<Guid>(this, value => OnDeleteAuthorTag(value, true)));
        builder.CloseComponent();
        builder.CloseElement();
      }
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.AddMarkupContent(28, "\r\n                ");
      builder.OpenElement(29, "input");
      builder.AddAttribute(30, "id", _authorInputId);
      builder.AddAttribute(31, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputAuthorSearch));
      builder.AddAttribute(32, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPressedAuthorSearch));
      builder.AddAttribute(33, "class", InputCssClass);
      builder.AddAttribute(34, "name", "group");
      builder.AddAttribute(35, "type", "text");
      builder.AddAttribute(36, "placeholder", Localizer["FilterBar_SearchUserPlaceholder"].Value);
      builder.AddAttribute(37, "autocomplete", "on");
      builder.AddAttribute(38, "value", BindConverter.FormatValue(AuthorFilterValue));
      // The binder writes the same property that oninput sets, on the change event.
      // SetUpdatesAttributeName marks 'value' as the attribute this binder keeps in sync.
      builder.AddAttribute(39, "onchange", EventCallback.Factory.CreateBinder(this, value => AuthorFilterValue = value, AuthorFilterValue));
      builder.SetUpdatesAttributeName("value");
      builder.CloseElement();
      // The menu is drawn only when at least one user matches the query and is not yet staged as
      // an author.
      if(GetUsersByAuthorFilterValue().Any())
      {
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "role", "menu");
        builder.AddAttribute(42, "aria-orientation", "vertical");
        builder.AddAttribute(43, "tabindex", "-1");
        builder.AddAttribute(44, "class", MenuCssClass);
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "py-1 overflow-y-scroll max-h-28");
        builder.AddAttribute(47, "role", "none");
        builder.OpenElement(48, "ul");
        builder.AddAttribute(49, "class", "text-trueGray-500 text-sm");
        foreach(var user in GetUsersByAuthorFilterValue())
        {
          builder.OpenElement(50, "li");
          // Each item captures its own user; a click adds that user and publishes the selection at
          // once.
          builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUserToAuthors(user, true)));
          builder.AddAttribute(52, "class", " block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
          builder.AddContent(53, user.Name);
          builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
      }
      builder.CloseElement();
      builder.AddMarkupContent(54, "\r\n            ");

      // Responsibles
      builder.OpenElement(55, "div");
      builder.AddAttribute(56, "class", "dynamicNode relative");
      builder.OpenElement(57, "label");
      builder.AddAttribute(58, "for", _responsibleInputId);
      builder.AddAttribute(59, "class", "block text-xs text-trueGray-400");
      builder.AddContent(60, Localizer["UserFilter_InputLabel_Responsibles"].Value);
      builder.CloseElement();
      builder.AddMarkupContent(61, "\r\n                ");
      builder.OpenElement(62, "div");
      builder.OpenElement(63, "div");
      builder.AddAttribute(64, "class", "flex flex-wrap");
      builder.OpenElement(65, "div");
      builder.AddAttribute(66, "class", "mr-1 mb-1");
      // The responsibles section repeats the author layout with its own ids, query and handlers.
      foreach(var responsible in SelectedAssigneesIntern.Responsibles)
      {
        builder.OpenElement(67, "span");
        builder.AddAttribute(68, "class", "dynamicNode");
        builder.OpenComponent<Evvitor.Base.Components.Tag>(69);
        builder.AddComponentParameter(70, "Id", responsible.UserId);
        builder.AddComponentParameter(71, "Color", "blue");
        builder.AddComponentParameter(72, "Title", responsible.Name);
        builder.AddComponentParameter(73, "HoverTitle", responsible.Name);
        builder.AddComponentParameter(74, "EnableDelete", true);
        builder.AddComponentParameter(75, "OnDelete", EventCallback.Factory.Create<Guid>(this, value => OnDeleteResponsibleTag(value, true)));
        builder.CloseComponent();
        builder.CloseElement();
      }
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.AddMarkupContent(76, "\r\n                ");
      builder.OpenElement(77, "input");
      builder.AddAttribute(78, "id", _responsibleInputId);
      builder.AddAttribute(79, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputResponsibleSearch));
      builder.AddAttribute(80, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPressedResponsibleSearch));
      builder.AddAttribute(81, "class", InputCssClass);
      builder.AddAttribute(82, "name", "group");
      builder.AddAttribute(83, "type", "text");
      builder.AddAttribute(84, "placeholder", Localizer["FilterBar_SearchUserPlaceholder"].Value);
      builder.AddAttribute(85, "autocomplete", "on");
      builder.AddAttribute(86, "value", BindConverter.FormatValue(ResponsibleFilterValue));
      builder.AddAttribute(87, "onchange", EventCallback.Factory.CreateBinder(this, value => ResponsibleFilterValue = value, ResponsibleFilterValue));
      builder.SetUpdatesAttributeName("value");
      builder.CloseElement();
      // The menu appears only when some user matches and is not yet a staged responsible.
      if(GetUsersByResponsibleFilterValue().Any())
      {
        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "role", "menu");
        builder.AddAttribute(90, "aria-orientation", "vertical");
        builder.AddAttribute(91, "tabindex", "-1");
        builder.AddAttribute(92, "class", MenuCssClass);
        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "py-1 overflow-y-scroll max-h-28");
        builder.AddAttribute(95, "role", "none");
        builder.OpenElement(96, "ul");
        builder.AddAttribute(97, "class", "text-trueGray-500 text-sm");
        foreach(var user in GetUsersByResponsibleFilterValue())
        {
          builder.OpenElement(98, "li");
          // A click adds this user to the staged responsibles and publishes at once.
          builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUserToResponsibles(user, true)));
          builder.AddAttribute(100, "class", " block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
          builder.AddContent(101, user.Name);
          builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
      }
      builder.CloseElement();
      builder.CloseElement();
    }
    else
    {
      // Dropdown layout. Edits stay in the staged copy until Save or Delete; tags are grey and
      // their handlers pass false.
      builder.OpenComponent<Evvitor.Base.Components.Dropdown>(102);
      // Each OnToggle from the dropdown reloads the staged copy from the parameter, so edits left
      // unsaved are dropped.
      builder.AddComponentParameter(103, "OnToggle", EventCallback.Factory.Create(this, ResetFilterState));
      builder.AddAttribute(104, "Toggle", (RenderFragment)(toggleBuilder =>
      {
        toggleBuilder.OpenElement(105, "button");
        toggleBuilder.AddAttribute(106, "type", "button");
        // The highlight and the counter read the published selection, so they change only when the
        // parent passes a new CurrentlySelectedAssignees, not while edits are staged.
        toggleBuilder.AddAttribute(107, "class", "relative btn btn--white w-full whitespace-nowrap " + (FilterIsSelected ? "btn--white-active" : ""));
        toggleBuilder.OpenElement(108, "span");
        toggleBuilder.AddContent(109, Localizer["FilterBar_Assignee"].Value);
        toggleBuilder.CloseElement();
        toggleBuilder.AddMarkupContent(110, "\r\n                        ");
        toggleBuilder.OpenComponent<FilterCounter>(111);
        toggleBuilder.AddComponentParameter(112, "Count", TotalAssigneeCount);
        toggleBuilder.CloseComponent();
        toggleBuilder.CloseElement();
      }));
      builder.AddAttribute(113, "Content", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenElement(114, "div");
        contentBuilder.AddAttribute(115, "class", "px-4 py-3 space-y-3 w-72 max-w-full");

        // Authors
        contentBuilder.OpenElement(116, "div");
        contentBuilder.OpenElement(117, "label");
        contentBuilder.AddAttribute(118, "for", _authorInputId);
        contentBuilder.AddAttribute(119, "class", "block text-xs text-trueGray-400");
        contentBuilder.AddContent(120, Localizer["UserFilter_InputLabel_Authors"].Value);
        contentBuilder.CloseElement();
        contentBuilder.AddMarkupContent(121, "\r\n                        ");
        contentBuilder.OpenElement(122, "div");
        contentBuilder.AddAttribute(123, "class", "flex flex-wrap");
        contentBuilder.OpenElement(124, "div");
        contentBuilder.AddAttribute(125, "class", "mr-1 mb-1");
        foreach(var author in SelectedAssigneesIntern.Authors)
        {
          contentBuilder.OpenElement(126, "span");
          contentBuilder.AddAttribute(127, "class", "dynamicNode");
          contentBuilder.OpenComponent<Evvitor.Base.Components.Tag>(128);
          contentBuilder.AddComponentParameter(129, "Id", author.UserId);
          contentBuilder.AddComponentParameter(130, "Color", "trueGray");
          contentBuilder.AddComponentParameter(131, "Title", author.Name);
          contentBuilder.AddComponentParameter(132, "HoverTitle", author.Name);
          contentBuilder.AddComponentParameter(133, "EnableDelete", true);
          // Passing false means removing a tag here only changes the staged copy.
          contentBuilder.AddComponentParameter(134, "OnDelete", EventCallback.Factory.Create<Guid>(this, value => OnDeleteAuthorTag(value, false)));
          contentBuilder.CloseComponent();
          contentBuilder.CloseElement();
        }
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.AddMarkupContent(135, "\r\n                    ");
        contentBuilder.OpenElement(136, "div");
        contentBuilder.AddAttribute(137, "class", "dynamicNode mt-4 relative");
        contentBuilder.OpenElement(138, "input");
        contentBuilder.AddAttribute(139, "id", _authorInputId);
        contentBuilder.AddAttribute(140, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputAuthorSearch));
        contentBuilder.AddAttribute(141, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPressedAuthorSearch));
        contentBuilder.AddAttribute(142, "class", InputCssClass);
        contentBuilder.AddAttribute(143, "name", "group");
        contentBuilder.AddAttribute(144, "type", "text");
        contentBuilder.AddAttribute(145, "placeholder", Localizer["FilterBar_SearchUserPlaceholder"].Value);
        contentBuilder.AddAttribute(146, "autocomplete", "on");
        contentBuilder.AddAttribute(147, "value", BindConverter.FormatValue(AuthorFilterValue));
        contentBuilder.AddAttribute(148, "onchange", EventCallback.Factory.CreateBinder(this, value => AuthorFilterValue = value, AuthorFilterValue));
        contentBuilder.SetUpdatesAttributeName("value");
        contentBuilder.CloseElement();
        if(GetUsersByAuthorFilterValue().Any())
        {
          contentBuilder.OpenElement(149, "div");
          contentBuilder.AddAttribute(150, "role", "menu");
          contentBuilder.AddAttribute(151, "aria-orientation", "vertical");
          contentBuilder.AddAttribute(152, "tabindex", "-1");
          contentBuilder.AddAttribute(153, "class", MenuCssClass);
          contentBuilder.OpenElement(154, "div");
          contentBuilder.AddAttribute(155, "class", "py-1 overflow-y-scroll max-h-28");
          contentBuilder.AddAttribute(156, "role", "none");
          contentBuilder.OpenElement(157, "ul");
          contentBuilder.AddAttribute(158, "class", "text-trueGray-500 text-sm");
          foreach(var user in GetUsersByAuthorFilterValue())
          {
            contentBuilder.OpenElement(159, "li");
            // A pick only stages the user; the parent hears of it on Save.
            contentBuilder.AddAttribute(160, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUserToAuthors(user, false)));
            contentBuilder.AddAttribute(161, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
            contentBuilder.AddContent(162, user.Name);
            contentBuilder.CloseElement();
          }
          contentBuilder.CloseElement();
          contentBuilder.CloseElement();
          contentBuilder.CloseElement();
        }
        contentBuilder.CloseElement();
        contentBuilder.AddMarkupContent(163, "\r\n                    ");

        // Responsibles
        contentBuilder.OpenElement(164, "div");
        contentBuilder.OpenElement(165, "label");
        contentBuilder.AddAttribute(166, "for", _responsibleInputId);
        contentBuilder.AddAttribute(167, "class", "block text-xs text-trueGray-400");
        contentBuilder.AddContent(168, Localizer["UserFilter_InputLabel_Responsibles"].Value);
        contentBuilder.CloseElement();
        contentBuilder.AddMarkupContent(169, "\r\n                        ");
        contentBuilder.OpenElement(170, "div");
        contentBuilder.AddAttribute(171, "class", "flex flex-wrap");
        contentBuilder.OpenElement(172, "div");
        contentBuilder.AddAttribute(173, "class", "mr-1 mb-1");
        foreach(var responsible in SelectedAssigneesIntern.Responsibles)
        {
          contentBuilder.OpenElement(174, "span");
          contentBuilder.AddAttribute(175, "class", "dynamicNode");
          contentBuilder.OpenComponent<Evvitor.Base.Components.Tag>(176);
          contentBuilder.AddComponentParameter(177, "Id", responsible.UserId);
          contentBuilder.AddComponentParameter(178, "Color", "trueGray");
          contentBuilder.AddComponentParameter(179, "Title", responsible.Name);
          contentBuilder.AddComponentParameter(180, "HoverTitle", responsible.Name);
          contentBuilder.AddComponentParameter(181, "EnableDelete", true);
          // As with authors, removing a tag here only changes the staged responsibles until Save.
          contentBuilder.AddComponentParameter(182, "OnDelete", EventCallback.Factory.Create<Guid>(this, value => OnDeleteResponsibleTag(value, false)));
          contentBuilder.CloseComponent();
          contentBuilder.CloseElement();
        }
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.AddMarkupContent(183, "\r\n                    ");
        contentBuilder.OpenElement(184, "div");
        contentBuilder.AddAttribute(185, "class", "dynamicNode mt-4 relative");
        contentBuilder.OpenElement(186, "input");
        contentBuilder.AddAttribute(187, "id", _responsibleInputId);
        contentBuilder.AddAttribute(188, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputResponsibleSearch));
        contentBuilder.AddAttribute(189, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPressedResponsibleSearch));
        contentBuilder.AddAttribute(190, "class", InputCssClass);
        contentBuilder.AddAttribute(191, "name", "group");
        contentBuilder.AddAttribute(192, "type", "text");
        contentBuilder.AddAttribute(193, "placeholder", Localizer["FilterBar_SearchUserPlaceholder"].Value);
        contentBuilder.AddAttribute(194, "autocomplete", "on");
        contentBuilder.AddAttribute(195, "value", BindConverter.FormatValue(ResponsibleFilterValue));
        contentBuilder.AddAttribute(196, "onchange", EventCallback.Factory.CreateBinder(this, value => ResponsibleFilterValue = value, ResponsibleFilterValue));
        contentBuilder.SetUpdatesAttributeName("value");
        contentBuilder.CloseElement();
        if(GetUsersByResponsibleFilterValue().Any())
        {
          contentBuilder.OpenElement(197, "div");
          contentBuilder.AddAttribute(198, "role", "menu");
          contentBuilder.AddAttribute(199, "aria-orientation", "vertical");
          contentBuilder.AddAttribute(200, "tabindex", "-1");
          contentBuilder.AddAttribute(201, "class", MenuCssClass);
          contentBuilder.OpenElement(202, "div");
          contentBuilder.AddAttribute(203, "class", "py-1 overflow-y-scroll max-h-28");
          contentBuilder.AddAttribute(204, "role", "none");
          contentBuilder.OpenElement(205, "ul");
          contentBuilder.AddAttribute(206, "class", "text-trueGray-500 text-sm");
          foreach(var user in GetUsersByResponsibleFilterValue())
          {
            contentBuilder.OpenElement(207, "li");
            // Stages the user without a callback.
            contentBuilder.AddAttribute(208, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUserToResponsibles(user, false)));
            contentBuilder.AddAttribute(209, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
            contentBuilder.AddContent(210, user.Name);
            contentBuilder.CloseElement();
          }
          contentBuilder.CloseElement();
          contentBuilder.CloseElement();
          contentBuilder.CloseElement();
        }
        contentBuilder.CloseElement();
        contentBuilder.AddMarkupContent(211, "\r\n                    ");

        // Actions
        contentBuilder.OpenElement(212, "div");
        contentBuilder.AddAttribute(213, "class", "flex justify-between");
        contentBuilder.OpenElement(214, "button");
        // Delete publishes an empty selection immediately, without needing Save.
        contentBuilder.AddAttribute(215, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDeleteAsync(true)));
        contentBuilder.AddAttribute(216, "type", "button");
        contentBuilder.AddAttribute(217, "class", "btn");
        contentBuilder.AddContent(218, Localizer["FilterBar_Delete"].Value);
        contentBuilder.CloseElement();
        contentBuilder.AddMarkupContent(219, "\r\n                        ");
        contentBuilder.OpenElement(220, "button");
        // Save publishes the staged copy through OnSaveAsync.
        contentBuilder.AddAttribute(221, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSaveAsync()));
        contentBuilder.AddAttribute(222, "type", "button");
        contentBuilder.AddAttribute(223, "class", "btn btn--dark");
        contentBuilder.AddContent(224, Localizer["FilterBar_Save"].Value);
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
      }));
      // Stores the Dropdown instance for HideDropdown in OnDeleteAsync and OnSaveAsync. Inline
      // mode never runs this line, so DropdownRef stays null there.
      builder.AddComponentReferenceCapture(225, reference => DropdownRef = (Evvitor.Base.Components.Dropdown)reference);
      builder.CloseComponent();
    }
    builder.CloseElement();
  }
}
