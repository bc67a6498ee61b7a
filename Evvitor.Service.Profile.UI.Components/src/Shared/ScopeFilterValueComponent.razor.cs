using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Abstractions.Models.Element;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Service.Profile.UI.Components.Extensions;
using Evvitor.Service.Profile.UI.Components.Models;
using Evvitor.Service.Profile.UI.Components.Resources;
using System.ComponentModel;
using System.Globalization;

namespace Evvitor.Service.Profile.UI.Components.Shared;

/// <summary>
/// Search box for one filter type that waits for a pause in typing, lists matching storage entries
/// not yet chosen, and shows each chosen entry as a removable tag.
/// </summary>
public class ScopeFilterValueComponent : ComponentBase
{
  /// <summary>
  /// Time until the last character is accepted until the search is triggered.
  /// </summary>
  private const int INPUT_TIMEOUT = 300;

  [Parameter]
  public string CompanyId { get; init; } = string.Empty;

  [Parameter]
  public EventCallback<List<ScopeFilterElement>> OnElementChanged { get; init; }

  /// <summary>
  /// List of elements for selection. It is synchronized with the parent component and
  /// its elements are removed and added.
  /// </summary>
  [Parameter]
  public List<ScopeFilterElement> Elements { get; set; } = [];

  [Parameter]
  public int Lcid { get; init; } = 127;

  [Parameter]
  public ScopeFilterType ScopeFilterType { get; init; }

  /// <summary>
  /// Storage for readership to search for roles, locations, organizational units, tags.
  /// </summary>
  [Parameter]
  public Guid StorageId { get; init; }

  internal string FilterValue { get; set; } = string.Empty;

  internal string InputValue { get; set; } = string.Empty;

  private List<ScopeFilterElement> SearchedElements { get; set; } = [];

  internal bool ShowElements { get; set; }

  [Inject]
  private IAsyncElementSearch ElementSearch { get; init; } = null!;

  [Inject]
  private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

  private System.Timers.Timer InputTimer { get; set; } = null!;

  private bool IsLoading { get; set; }

  protected override async Task OnInitializedAsync()
  {
    ShowElements = false;

    // AutoReset is false so the timer fires once per pause; every keystroke restarts it, so only
    // the last input within 300 ms triggers a search.
    InputTimer = new(INPUT_TIMEOUT)
    {
      AutoReset = false
    };

    // Elapsed runs on a thread-pool thread, so SearchElements must go through InvokeAsync to
    // re-render.
    InputTimer.Elapsed += SearchElements;

    await base.OnInitializedAsync();
  }

  /// <summary>
  /// Add an element to be filtered and closes the list for selection.
  /// </summary>
  /// <param name="element">Element to be added.</param>
  private void AddElement(ScopeFilterElement element)
  {
    // Entries are matched by ContainerId, so choosing one already selected leaves Elements
    // unchanged.
    if (Elements.Find(x => x.ContainerId == element.ContainerId) == null)
      Elements.Add(element);

    // Clearing the results and the input closes the list, since it only renders while
    // SearchedElements has items.
    SearchedElements.Clear();
    InputValue = string.Empty;
    ShowElements = false;
  }

  /// <summary>
  /// Remove an element from the list of elements to be filtered.
  /// </summary>
  /// <param name="elementId">Element ID to be removed.</param>
  private async Task DeleteElement(Guid elementId)
  {
    ScopeFilterElement? elementToDelete = Elements.Find(x => x.ContainerId == elementId);
    if (elementToDelete != null)
    {
      Elements.Remove(elementToDelete);
      // The parent receives the same list instance it passed in, not a copy.
      await OnElementChanged.InvokeAsync(Elements);
    }

    SearchedElements.Add(elementToDelete!);
  }

  /// <summary>
  /// Defines the filter placeholder based on type.
  /// </summary>
  /// <returns>Filter Value Placeholder.</returns>
  private string GetFilterPlaceholder()
  {
    // The key is built from the enum name, for example "UI_Filter_Placeholder_Role", so each
    // ScopeFilterType member needs a matching resource entry.
    return Localizer[$"UI_Filter_Placeholder_{ScopeFilterType}"];
  }

  private void OnInput(ChangeEventArgs args)
  {
    // Both values come from the same event; InputValue decides whether to search by wildcard and
    // supplies the text.
    InputValue = (string)args.Value!;
    FilterValue = (string)args.Value!;
    // Stop then Start resets the delay, so typing "abc" quickly yields one search for "abc".
    InputTimer.Stop();
    InputTimer.Start();
  }

  /// <summary>
  /// Performs the search for the filter type on the storage.
  /// </summary>
  private async void SearchElements(object? source, System.Timers.ElapsedEventArgs e)
  {
    // Results are cleared and the spinner shown before the await so stale entries vanish while the
    // search runs.
    await InvokeAsync(() =>
    {
      SearchedElements.Clear();
      IsLoading = true;
      StateHasChanged();
    });

    // Maps the filter type to the type name the storage search expects; an unmapped enum value
    // throws here.
    var type = ScopeFilterType switch
    {
      ScopeFilterType.Role => "role",
      ScopeFilterType.Location => "location",
      ScopeFilterType.Organization => "orgUnit",
      ScopeFilterType.Tag => "tag",
      _ => throw new InvalidEnumArgumentException(nameof(ScopeFilterType), (int)ScopeFilterType, typeof(ScopeFilterType))
    };

    // Blank or whitespace input searches with "*", so focusing an empty box lists all entries of
    // the type.
    string name = string.IsNullOrWhiteSpace(InputValue) ? "*" : InputValue;
    var list = await ElementSearch.SearchAsync(CompanyId, StorageId, CultureInfo.GetCultureInfo(Lcid), name, new[] { type });

    if (list.Any())
    {
      await InvokeAsync(() =>
      {
        // An older search that answers after a newer one is dropped, and one for the same text
        // replaces the entries that it would repeat.
        if (name != (string.IsNullOrWhiteSpace(InputValue) ? "*" : InputValue))
        {
          return;
        }
        SearchedElements.Clear();

        // Already chosen entries are excluded by ContainerId; if every hit is chosen, the list stays
        // hidden.
        var result = list
          .Where(r => !Elements.Exists(fe => fe.ContainerId == r.ContainerId))
          .Select(s => new ScopeFilterElement(s))
          .ToList();

        if (result.Any())
        {
          SearchedElements.AddRange(result);
          ShowElements = true;
        }
      });
    }

    // The spinner is only cleared on this path; an exception above leaves IsLoading set.
    await InvokeAsync(() =>
    {
      IsLoading = false;
      StateHasChanged();
    });
  }

  /// <summary>
  /// Method to display or close the search result list on example click
  /// from outside the element. Every time it is displayed, the input field is
  /// submitted to SearchElements to perform the search.
  /// </summary>
  /// <param name="set">TRUE = Sets the display.</param>
  private void SetShowElements(bool set)
  {
    // Opening the list restarts the delay timer so the current input is searched again rather than
    // showing old results.
    if(set)
    {
      SearchedElements.Clear();
      InputTimer.Stop();
      InputTimer.Start();
    }

    ShowElements = set;
    StateHasChanged();
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", "flex flex-col");

    builder.OpenElement(2, "div");
    builder.AddAttribute(3, "class", "relative gap-1 mb-1 flex flex-wrap items-center");
    foreach (ScopeFilterElement selected in Elements)
    {
      builder.OpenComponent<Tag>(4);
      builder.AddComponentParameter(5, nameof(Tag.Title), selected.Name);
      builder.AddComponentParameter(6, nameof(Tag.Color), "yellow");
      builder.AddComponentParameter(7, nameof(Tag.Contrast), "700");
      builder.AddComponentParameter(8, nameof(Tag.HoverTitle), selected.Name);
      builder.AddComponentParameter(9, nameof(Tag.EnableDelete), true);
      builder.AddComponentParameter(10, nameof(Tag.Id), selected.ContainerId);
      // Every tag shares one callback; the tag passes its ContainerId back to identify which entry
      // to remove.
      builder.AddComponentParameter(11, nameof(Tag.OnDelete), EventCallback.Factory.Create<Guid>(this, DeleteElement));
      builder.CloseComponent();
    }
    builder.CloseElement();

    builder.OpenElement(13, "div");
    builder.AddAttribute(14, "class", "relative flex-1");
    builder.OpenComponent<OutsideHandleContainer>(15);
    // A click outside the search area closes the result list without clearing the input.
    builder.AddComponentParameter(16, "OnClickOutside", new Action(() => SetShowElements(false)));
    builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
    {
      content.OpenElement(18, "div");
      content.AddAttribute(19, "class", "relative group");
      content.OpenElement(20, "input");
      content.AddAttribute(21, "data-id", $"inputSearchElement-{ScopeFilterType}");
      content.AddAttribute(22, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
      // Focus opens the list and starts a search, so the user sees choices before typing.
      content.AddAttribute(23, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => SetShowElements(true)));
      content.AddAttribute(24, "class", "bg-trueGray-100 w-full rounded-md min-h-[40px] text-sm outline-none focus:ring-2 focus:ring-trueGray-200 border-0 placeholder-trueGray-500");
      content.AddAttribute(25, "placeholder", GetFilterPlaceholder());
      content.AddAttribute(26, "name", "group");
      content.AddAttribute(27, "id", "group");
      content.AddAttribute(28, "type", "text");
      content.AddAttribute(29, "autocomplete", "off");
      content.AddAttribute(30, "value", BindConverter.FormatValue(InputValue));
      content.AddAttribute(31, "onchange", EventCallback.Factory.CreateBinder(this, value => InputValue = value!, InputValue));
      content.SetUpdatesAttributeName("value");
      content.CloseElement();
      content.CloseElement();

      if (IsLoading)
      {
        content.AddMarkupContent(32, "<div id=\"divLoading\" class=\"absolute right-1 top-1/2 -translate-y-1/2 w-7 h-7 group-focus-within:inline-flex items-center justify-center\"><i class=\"text-trueGray-400 far w-4 h-4 fa-spin fa-spinner-third\"></i></div>");
      }

      // The list needs both the open flag and at least one result.
      if (ShowElements && SearchedElements.Any())
      {
        content.OpenElement(33, "div");
        content.AddAttribute(34, "role", "menu");
        content.AddAttribute(35, "aria-orientation", "vertical");
        content.AddAttribute(36, "tabindex", "-1");
        content.AddAttribute(37, "class", "w-full mt-2 z-50 absolute rounded-lg bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200");
        content.OpenElement(38, "div");
        content.AddAttribute(39, "class", "py-1 overflow-y-scroll max-h-28");
        content.AddAttribute(40, "role", "none");
        content.OpenElement(41, "ul");
        content.AddAttribute(42, "class", "text-trueGray-500 text-sm");
        foreach (ScopeFilterElement element in SearchedElements)
        {
          content.OpenElement(43, "li");
          content.AddAttribute(44, "data-id", $"searchedElement-{ScopeFilterType}-{element.ContainerId}");
          content.AddAttribute(45, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
          content.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddElement(element)));
          content.AddContent(47, element.Name);
          content.CloseElement();
        }
        content.CloseElement();
        content.CloseElement();
        content.CloseElement();
      }
    }));
    builder.CloseComponent();
    builder.CloseElement();

    builder.CloseElement();

    builder.AddMarkupContent(49, "<style>\r\n    #divLoading {\r\n        margin-top: -33px;\r\n        right: 0;\r\n    }\r\n</style>");
  }
}
