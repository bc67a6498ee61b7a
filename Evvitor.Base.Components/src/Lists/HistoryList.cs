/*
 * Copies the version entries to a list, then builds a Dropdown whose toggle is a history button
 * and whose content lists each version as a link with its version, state and date. HideOnClick
 * closes the panel once a link is followed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.Base.Components.Lists;

namespace Evvitor.Base.Components;

/// <summary>
/// A history button opening the element's versions (version, state, valid from), each linking to
/// its permalink. Nothing is shown without versions.
/// </summary>
public class HistoryList : ComponentBase
{
    [Parameter] public IEnumerable<IVersionHistoryEntry> VersionHistory { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Enumerates the source once, and treats null as empty; the Content fragment uses this
        // same copy, so the count check and the rows agree.
        var versions = VersionHistory?.ToList() ?? [];
        if (versions.Count == 0)
        {
            return;
        }

        builder.OpenComponent<Dropdown>(0);
        builder.AddComponentParameter(1, nameof(Dropdown.HideOnClick), true);
        builder.AddComponentParameter(2, nameof(Dropdown.Placement), TooltipPlacement.BottomEnd);
        builder.AddComponentParameter(3, nameof(Dropdown.Toggle), (RenderFragment)(toggle =>
            toggle.AddMarkupContent(0, "<button type=\"button\" data-id=\"version-history\" class=\"flex items-center justify-center w-7 h-7 rounded-full text-trueGray-400 hover:text-trueGray-500 hover:bg-trueGray-200\"><i class=\"fas fa-fw fa-clock-rotate-left\"></i></button>")));
        builder.AddComponentParameter(4, nameof(Dropdown.Content), (RenderFragment)(content =>
        {
            content.OpenElement(0, "ul");
            content.AddAttribute(1, "class", "text-trueGray-600 text-xs py-1 min-w-[200px]");
            foreach (var version in versions)
            {
                content.OpenElement(2, "li");
                content.OpenElement(3, "a");
                content.AddAttribute(4, "href", version.Url);
                // Each permalink opens in a new tab, so the current page stays as it is.
                content.AddAttribute(5, "target", "_blank");
                content.AddAttribute(6, "class", "flex justify-between gap-4 px-3 py-1.5 hover:bg-trueGray-100");
                content.OpenElement(7, "span");
                content.AddAttribute(8, "class", "font-medium");
                content.AddContent(9, version.Version);
                content.CloseElement();
                content.OpenElement(10, "span");
                content.AddContent(11, version.StateName);
                content.CloseElement();
                content.OpenElement(12, "span");
                // A missing ValidFrom leaves the span empty; otherwise the date is shown in the
                // current culture's short date format.
                content.AddContent(13, version.ValidFrom?.ToShortDateString());
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
