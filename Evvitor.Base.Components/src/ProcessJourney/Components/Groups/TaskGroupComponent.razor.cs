/*
 * Renders a text filter box above the tasks of one TaskGrouping, with one TaskComponent per
 * matching task. Each keystroke stores the input in TextFilter. The render then asks
 * Group.GetFilteredTasks for the matching list and passes the same text down so each card can
 * highlight it.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.ProcessJourney.Models.DataGroups;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Components.Groups;

public class TaskGroupComponent : ComponentBase
{
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Parameter][EditorRequired] public TaskGrouping Group { get; init; }
    
    private string TextFilter { get; set; } = string.Empty;
    
    /// <summary>
    /// Recomputed on every read, so each render filters the group's tasks afresh with the current
    /// text.
    /// </summary>
    private ImmutableList<RelatedElementRef> FilteredTasks => Group.GetFilteredTasks(TextFilter);

    private void OnInputHandler(ChangeEventArgs e)
    {
       // A null value becomes an empty string, which keeps TextFilter non-null for
       // GetFilteredTasks and for highlighting. The event callback's re-render then shows the new
       // result.
       TextFilter = e.Value?.ToString() ?? string.Empty;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");

        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "value", TextFilter);
        builder.AddAttribute(4, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputHandler));
        builder.AddAttribute(5, "class", "overflow-hidden placeholder-trueGray-400 pr-1 py-1 border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm outline-none focus:ring-1 focus:ring-trueGray-400 focus:border-trueGray-400 text-sm");
        builder.AddAttribute(6, "name", "filter");
        builder.AddAttribute(7, "type", "text");
        builder.AddAttribute(8, "placeholder", Localizer["TaskGroup_FilterPlaceHolder"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(9, "\r\n    <i class=\"fas fa-filter absolute pointer-events-none right-1.5 top-1/2 -translate-y-1/2 text-trueGray-400\"></i>");
        builder.CloseElement();

        foreach (var task in FilteredTasks)
        {
            builder.OpenComponent<TaskComponent>(10);
            builder.AddComponentParameter(11, "Task", task);
            builder.AddComponentParameter(12, "TextToHighlight", TextFilter);
            builder.CloseComponent();
        }
    }
}
