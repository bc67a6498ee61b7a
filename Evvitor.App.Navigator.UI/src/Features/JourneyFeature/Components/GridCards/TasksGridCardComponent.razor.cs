/*
 * Shows a journey's tasks under a text filter box, with one TaskComponent for each task whose name
 * contains the typed text. FilteredTasks is rebuilt from Tasks both when new parameters arrive and
 * when the filter text changes, so the list always matches the current filter.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components.GridCards;

[Authorize]
public class TasksGridCardComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter] public ImmutableList<ProcessJourneyTask> Tasks { get; init; } = ImmutableList<ProcessJourneyTask>.Empty;

    private ImmutableList<ProcessJourneyTask> FilteredTasks { get; set; } = ImmutableList<ProcessJourneyTask>.Empty;
    private string TextFilter { get; set; } = string.Empty;

    protected override void OnParametersSet()
    {
        // Filtering again here keeps the current filter text when the parent passes in a new Tasks
        // list.
        ApplyFilter();
        base.OnParametersSet();
    }

    private void ApplyFilter()
    {
        // The match is a case-insensitive substring. An empty filter matches every task that has a
        // name, and tasks with a null Name are always left out.
        FilteredTasks = Tasks
            .Where(t => t.Name?.Contains(TextFilter, StringComparison.OrdinalIgnoreCase) ?? false)
            .ToImmutableList();
    }

    private void OnTextFilterChanged(string text)
    {
        // This is raised through an EventCallback bound to this component, so Blazor re-renders
        // once the list has been filtered again.
        TextFilter = text;
        ApplyFilter();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");
        builder.OpenComponent<Shared.Ui.Filter.TextFilter>(2);
        builder.AddComponentParameter(3, "Placeholder", (string)Localizer["Journey_TypeToFilter"]);
        builder.AddComponentParameter(4, "Value", TextFilter);
        builder.AddComponentParameter(5, "OnValueChanged", EventCallback.Factory.Create<string>(this, OnTextFilterChanged));
        builder.AddComponentParameter(6, "OutlineAlwaysVisible", true);
        builder.AddComponentParameter(7, "Type", TextFilterType.White);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(8, "\r\n");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "my-2 space-y-2");
        foreach (var task in FilteredTasks)
        {
            builder.OpenComponent<TaskComponent>(11);
            builder.AddComponentParameter(12, "Title", task.Name);
            // BpmnType is used when present, otherwise Type, so one of the two must be non-null.
            // The result is lower-cased, so "UserTask" becomes "usertask".
            builder.AddComponentParameter(13, "Icon", (task.BpmnType ?? task.Type).ToLower());
            builder.CloseComponent();
        }
        builder.CloseElement();
    }
}
