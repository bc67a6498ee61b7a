/*
 * Renders a small labelled chip whose color classes come from GetStyle, with an optional delete
 * button that reports the tag's Id to its parent. The outer div joins fixed layout classes, the
 * computed style classes and ClassesOuter, and the inner span shows Title with HoverTitle as its
 * tooltip. The button is rendered only when EnableDelete is set, and Delete checks the same flag
 * before invoking OnDelete.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Service.Profile.UI.Components.Resources;

namespace Evvitor.Service.Profile.UI.Components.Shared;

public class Tag : ComponentBase
{
  [Parameter]
  public bool EnableDelete { get; set; }

  [Parameter]
  public bool EnableStyles { get; set; } = true;

  [Parameter]
  public Guid Id { get; set; }

  [Parameter]
  public bool Linethrough { get; set; }

  [Parameter]
  public EventCallback<Guid> OnDelete { get; set; }

  [Parameter]
  public string Title { get; set; } = string.Empty;

  [Parameter]
  public string HoverTitle { get; set; } = string.Empty;

  [Parameter]
  public string TypeId { get; set; } = string.Empty;

  [Parameter]
  public string Color { get; set; } = string.Empty;

  [Parameter]
  public string Contrast { get; set; } = "500";

  [Parameter]
  public string ClassesOuter { get; set; } = string.Empty;

  [Inject]
  private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

  /// <summary>
  /// Sends Id to the parent; ScopeFilterValueComponent passes ContainerId as Id and removes the
  /// element with that ContainerId.
  /// </summary>
  private async Task Delete()
  {
    if (EnableDelete)
      await OnDelete.InvokeAsync(Id);
  }

  /// <summary>
  /// Returns space-joined class names, or an empty string when EnableStyles is off; for example,
  /// Color yellow and Contrast 700 give "bg-yellow-100 text-yellow-700".
  /// </summary>
  private string GetStyle()
  {
    List<string> stylesList = new();
    if (EnableStyles)
    {
      if (!string.IsNullOrWhiteSpace(Color))
      {
        stylesList.Add($"bg-{Color}-100");
        stylesList.Add($"text-{Color}-{Contrast}");
      }
      else
      {
        // A blank Color falls back to the trueGray palette, still taking the text shade from
        // Contrast.
        stylesList.Add("bg-trueGray-100");
        stylesList.Add($"text-trueGray-{Contrast}");
      }

      if (!string.IsNullOrWhiteSpace(TypeId))
      {
        // TypeId is lowercased into extra classes, so TypeId Role adds sy-role-fg-dark and
        // sy-role-bg-light.
        stylesList.Add($"sy-{TypeId.ToLower()}-fg-dark");
        stylesList.Add($"sy-{TypeId.ToLower()}-bg-light");
      }

      // Only tags with a delete button get pr-0.5; otherwise the entry adds whitespace alone.
      stylesList.Add(EnableDelete ? "pr-0.5 " : " ");
    }

    return string.Join(" ", stylesList);
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", $"sy-tag inline-flex items-center justify-between rounded px-2 py-0.5 font-medium text-xs {GetStyle()} {ClassesOuter}");

    builder.OpenElement(2, "span");
    builder.AddAttribute(3, "title", HoverTitle);
    builder.AddAttribute(4, "class", "block truncate " + (Linethrough ? "line-through" : ""));
    builder.AddContent(5, Title);
    builder.CloseElement();

    if (EnableDelete)
    {
      builder.OpenElement(6, "div");
      builder.AddAttribute(7, "class", "flex flex-shrink-0 justify-end px-1");
      builder.OpenElement(8, "button");
      builder.AddAttribute(9, "data-id", $"btnTag-{Id}");
      builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
      builder.AddAttribute(11, "type", "button");
      // The button background takes Color at shade 500 whether or not EnableStyles is set.
      builder.AddAttribute(12, "class", $"inline-flex items-center justify-center ml-1.5 w-4 h-4 rounded-sm bg transition-all duration-300 outline-none bg-{Color}-500 text-white focus:ring-2 focus:ring-white");
      builder.OpenElement(13, "span");
      // The localized text is visible only to screen readers and labels the icon-only button.
      builder.AddAttribute(14, "class", "sr-only ");
      builder.AddContent(15, (string)Localizer["Delete"]);
      builder.CloseElement();
      builder.AddMarkupContent(16, "<i class=\"fas fa-sm fa-times\"></i>");
      builder.CloseElement();
      builder.CloseElement();
    }

    builder.CloseElement();
  }
}
