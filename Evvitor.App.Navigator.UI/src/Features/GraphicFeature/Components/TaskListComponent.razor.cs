/*
 * Builds a height-limited, scrollable column of task entries directly in the render tree, wrapping
 * each task in a clickable container around a TaskObjectMinified. A click records the task in
 * CurrentTask and passes it to the parent through OnDetailContentToggled, so the parent decides
 * what detail content to show. A decorative vertical line sits behind the entries.
 */
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Fluxor;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Components;

[Authorize]
public class TaskListComponent : ComponentBase
{
    /// <summary>
    /// Set only by clicks, not by the parent, so it holds the last clicked task.
    /// </summary>
    public GraphicElement? CurrentTask { get; set; } = null;
    [Inject] private IDateService DateService { get; set; } = null!;
    [Parameter] public EventCallback<GraphicElement?> OnDetailContentToggled { get; init; }
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Parameter] public bool ShowDetailContent { get; init; }
    [Parameter] public ImmutableList<GraphicElement>? Tasks { get; init; } = null;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    protected override Task OnParametersSetAsync()
    {
        return base.OnParametersSetAsync();
    }

    private void ToggleDetailContent(GraphicElement currentTask)
    {
        CurrentTask = currentTask;
        // The parent receives the same task that is kept in CurrentTask.
        OnDetailContentToggled.InvokeAsync(CurrentTask);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-journal-tasks px-4 pb-4 relative overflow-y-auto overscroll-auto max-h-[400px]");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "id", "taskObjectsContainer");
        builder.AddAttribute(4, "class", "relative space-y-4 -mx-2");
        // The absolutely positioned line runs behind all entries.
        builder.AddMarkupContent(5, "<div class=\"w-0.5 bg-trueGray-200 absolute left-9 top-2 bottom-4\"></div>");

        // With null Tasks only the containers and the line are rendered.
        if (Tasks != null)
        {
            foreach (var task in Tasks)
            {
                // Sequence numbers 6 to 13 repeat for every task because they mark the code
                // position, not the item. With no key set, entries are matched by position when
                // the list re-renders.
                builder.OpenElement(6, "div");
                // Each foreach iteration has its own task variable, so each click handler passes
                // its own task.
                builder.AddAttribute(7, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDetailContent(task)));
                builder.AddAttribute(8, "class", "cursor-pointer");
                builder.OpenComponent<TaskObjectMinified>(9);
                // Icon and color are the same for every entry; only the title and element vary.
                builder.AddComponentParameter(10, "Icon", "hand-paper");
                builder.AddComponentParameter(11, "Color", "trueGray");
                builder.AddComponentParameter(12, "Title", task.Name);
                builder.AddComponentParameter(13, "Element", task);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
