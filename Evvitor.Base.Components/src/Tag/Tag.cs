/*
 * Renders a small coloured label. BuildRenderTree wraps the title span from BuildTitle in a div
 * whose colour classes come from GetStyle, optionally inside a PopperTooltip, and adds a delete
 * button when EnableDelete is set. Clicking the title invokes OnClick with the tag's Id, and
 * clicking the button invokes OnDelete with it through Delete, so the parent decides what happens
 * to the tag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.ProcessJourney.Resources;

namespace Evvitor.Base.Components;

/// <summary>
/// Inline label coloured by Color (or by the element type TypeId), with an optional delete button
/// and click callback that both report the tag's Id.
/// </summary>
public class Tag : ComponentBase
{
    [Parameter] public bool EnableDelete { get; set; }
    [Parameter] public bool EnableStyles { get; set; } = true;
    [Parameter] public Guid Id { get; set; }
    [Parameter] public bool Linethrough { get; set; }
    [Parameter] public EventCallback<Guid> OnDelete { get; set; }
    [Parameter] public EventCallback<Guid> OnClick { get; set; }
    [Parameter] public string Title { get; set; } = string.Empty;
    [Parameter] public string TitlePrefix { get; set; } = string.Empty;
    [Parameter] public string HoverTitle { get; set; } = string.Empty;
    /// <summary>
    /// Shows HoverTitle in a tooltip on hover instead of the browser's title attribute.
    /// </summary>
    [Parameter] public bool ForceShowTooltip { get; set; }
    [Parameter] public string TypeId { get; set; } = string.Empty;
    [Parameter] public string Color { get; set; } = string.Empty;
    [Parameter] public string Contrast { get; set; } = "500";
    [Parameter] public string ClassesOuter { get; set; } = string.Empty;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    /// <summary>
    /// Checks EnableDelete again at click time, so OnDelete only fires while deletion is enabled.
    /// </summary>
    private async Task Delete()
    {
        if (EnableDelete)
        {
            await OnDelete.InvokeAsync(Id);
        }
    }

    /// <summary>
    /// Builds colour classes from Color and Contrast, e.g. "yellow" and "700" give
    /// "bg-yellow-100 text-yellow-700"; TypeId adds the type's classes.
    /// </summary>
    private string GetStyle()
    {
        if (!EnableStyles)
        {
            return string.Empty;
        }

        // A blank Color falls back to trueGray; the delete button below repeats this fallback for
        // its 500 shade.
        var color = string.IsNullOrWhiteSpace(Color) ? "trueGray" : Color;
        var styles = new List<string> { $"bg-{color}-100", $"text-{color}-{Contrast}" };
        if (!string.IsNullOrWhiteSpace(TypeId))
        {
            // TypeId is lower-cased, so "Task" adds sy-task-fg-dark and sy-task-bg-light after the
            // colour classes.
            styles.Add($"sy-{TypeId.ToLower()}-fg-dark");
            styles.Add($"sy-{TypeId.ToLower()}-bg-light");
        }
        if (EnableDelete)
        {
            // Narrows the right padding while the delete button is shown.
            styles.Add("pr-0.5");
        }
        return string.Join(" ", styles);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With EnableStyles false, GetStyle returns an empty string and only the base classes and
        // ClassesOuter remain.
        builder.AddAttribute(1, "class", $"sy-tag inline-flex items-center justify-between rounded px-2 py-0.5 font-medium text-xs {GetStyle()} {ClassesOuter}");

        // If ForceShowTooltip is set but HoverTitle is empty, this falls through to the plain
        // title, and BuildTitle also leaves out the title attribute, so no hover text appears at
        // all.
        if (ForceShowTooltip && !string.IsNullOrEmpty(HoverTitle))
        {
            builder.OpenComponent<PopperTooltip>(2);
            // ForceShow skips the tooltip's own truncation check; min-w-0 lets the truncated title
            // shrink inside this flex row instead of widening the tag.
            builder.AddComponentParameter(3, nameof(PopperTooltip.ForceShow), true);
            builder.AddComponentParameter(4, nameof(PopperTooltip.ReferenceClasses), "min-w-0");
            // BuildTitle is passed as a fragment, so its sequence numbers start again at 0 in
            // their own region and don't clash with this method's.
            builder.AddComponentParameter(5, nameof(PopperTooltip.Reference), (RenderFragment)BuildTitle);
            builder.AddComponentParameter(6, nameof(PopperTooltip.ToolTip), (RenderFragment)(b => b.AddContent(0, HoverTitle)));
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(7, BuildTitle);
        }

        if (EnableDelete)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "flex flex-shrink-0 justify-end px-1");
            builder.OpenElement(10, "button");
            // The data-id includes Id, so each tag's delete button can be told apart in the page.
            builder.AddAttribute(11, "data-id", $"btnTag-{Id}");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "class", $"inline-flex items-center justify-center ml-1.5 w-4 h-4 rounded-sm transition-all duration-300 outline-none bg-{(string.IsNullOrWhiteSpace(Color) ? "trueGray" : Color)}-500 text-white focus:ring-2 focus:ring-white");
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "sr-only");
            // Screen-reader text for the icon-only button, taken from the shared resources.
            builder.AddContent(17, Localizer["Delete"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(18, "<i class=\"fas fa-sm fa-times\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void BuildTitle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        if (!ForceShowTooltip)
        {
            builder.AddAttribute(1, "title", HoverTitle);
        }
        // cursor-pointer and the click handler are added only when the parent bound OnClick, so a
        // plain tag doesn't look clickable.
        builder.AddAttribute(2, "class", "block truncate" + (Linethrough ? " line-through" : "") + (OnClick.HasDelegate ? " cursor-pointer" : ""));
        if (OnClick.HasDelegate)
        {
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick.InvokeAsync(Id)));
        }
        builder.AddContent(4, TitlePrefix + Title);
        builder.CloseElement();
    }
}
