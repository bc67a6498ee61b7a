/*
 * Renders a full-screen view of one graphic element, with a canvas, a header, a collapsible task
 * list and a back-to-journal button. Each time parameters are set, it first searches for the
 * element by its version id and loads its layouts and graphic JSON. It then searches for task-type
 * elements tied to that element and orders them. If a shape is preselected, it opens the detail
 * modal through the Fluxor dispatcher. Clicking a task navigates with the new shape id and
 * dispatches the same modal action.
 */
using System.Collections.Immutable;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Components;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Client;
using Fluxor;
using Serilog;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class MockUpGraphic : FluxorComponent
{
    [Inject]
    private IDateService DateService { get; set; }

    /// <summary>
    /// Allowed values of the Type field in the task search; LoadTasks passes this list to
    /// AppendFieldFilter, so only elements of these five types are loaded as tasks.
    /// </summary>
    private readonly List<string> TaskTypes = new()
    {
        "task",
        "globalTask",
        "processInterfacePlaceholder",
        "subProcess",
        "mainProcess"
    };

    [Inject]
    private OrchestrationGraphicHttpClientFactory Client { get; init; } = default!;

    [Parameter]
    public string CompanyId { get; init; } = default!;

    /// <summary>
    /// Used as the VersionId in the element search, as the guard for loading tasks and drawing the
    /// header and task list, and as the navigation target.
    /// </summary>
    [Parameter] public Guid ElementId { get; set; } = default!;
    
    /// <summary>
    /// Starts as an empty instance so LoadTasks and the render tree can read its properties even
    /// when the element search returns nothing.
    /// </summary>
    internal GraphicElement Element { get; set; } = new();
    
    /// <summary>
    /// Init-only, so the same list instance is cleared and refilled on each load and handed to the
    /// header component.
    /// </summary>
    private List<LayoutType> AvailableLayouts { get; init; } = new();

    private GraphicElement CurrentTask { get; set; } = default!;
    /// <summary>
    /// Null until a file string is fetched; the canvas is rendered only when it is non-blank. It is
    /// not reset on reload, so an element without compressed layouts leaves the previous string in
    /// place.
    /// </summary>
    private string GraphicJson { get; set; }

    /// <summary>
    /// Inject service to enable Search Requests
    /// </summary>
    [Inject]
    private ISearchApi SearchApi { get; init; } = default!;

    [Parameter]
    public bool IsOrchestrationGraphic { get; init; }

    [Parameter]
    public string LayoutType { get; init; } = default!;

    [Parameter]
    public Guid MockUpGraphicID { get; init; } = default!;

    [Parameter]
    public string MockUpGraphicPath { get; init; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Parameter]
    public string SelectedShapeId { get; set; } = default!;

    private ImmutableList<GraphicElement> Tasks { get; set; } = ImmutableList<GraphicElement>.Empty;

    internal bool ShowDetailContent { get; set; }
    internal bool ShowTasks { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;
    
    [Parameter]
    public string TenantId { get; init; } = default!;
    
    /// <summary>
    /// LoadGraphicElement must finish first because the task filter and ordering read Element's
    /// ContainerId and VersionId.
    /// </summary>
    protected override async Task OnParametersSetAsync() {
        await LoadGraphicElement();
        await LoadTasks();

        // Dispatch Detail Modal on selected element
        if (!string.IsNullOrWhiteSpace(SelectedShapeId)) {
            // new Guid throws if SelectedShapeId is not in a GUID format; every loaded task is
            // converted to a detail element for the modal.
            Dispatcher.Dispatch(new OpenDetailModalAction(
                new Guid(SelectedShapeId),
                Tasks.ConvertAll(t => t.ToDetailElement()), null,
                new DetailModalSettings(false, false, false)
            ));
        }
        
        // Re-renders once both searches have completed, so the canvas, header and task list
        // reflect the new data.
        await InvokeAsync(StateHasChanged);
    }
    
    private async Task LoadGraphicElement()
    {   
        // Matches the single element whose VersionId equals ElementId; Size is 1 because only the
        // first hit is used.
        GraphicSearchOptions searchOptions = new() {
            CustomFilter = $"(VersionId eq '{ElementId}')",
            Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
            CompanyId = CompanyId,
            Tenant = TenantId,
            Size = 1
        };

        var result = await SearchApi.GetGraphicElement(searchOptions);

        // A failed status, null content or zero hits returns early, leaving Element,
        // AvailableLayouts and GraphicJson as they were.
        if (!result.IsSuccessStatusCode || result.Content == null || result.Content.Values.Count == 0) {
            return;
        }

        Element = result.Content.Values[0].Document;
        
        // Clearing happens only after a successful search. "flow" is dropped and the rest is
        // sorted by Name descending, e.g. "a", "flow", "b" becomes "b", "a".
        AvailableLayouts.Clear();
        if (Element?.CompressedLayoutsInfo?.LayoutTypes is not null) {
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo.LayoutTypes
                .Where(x=> x.Name != "flow")
                .OrderByDescending(order => order.Name)
                .ToList());
        }
        
        // The element's CompressedLayouts value only gates the fetch; the content itself comes
        // from MockUpGraphicPath.
        if (!string.IsNullOrWhiteSpace(Element.CompressedLayouts)) {
            var fileString = await Client.GetFileString(MockUpGraphicPath);
            
            Console.WriteLine(fileString);
            GraphicJson = fileString;
        }
    }

    private async Task LoadTasks() {
        // With no ElementId, the error is logged and Tasks keeps its previous value.
        if (ElementId == Guid.Empty) {
            Log.Error("Could not load tasks because the current graphic element did not have an Id.");
            return;
        }
        
        // Up to 1000 tasks, sorted by date. Exactly one containing-element argument is non-null:
        // VersionId when it differs from ContainerId, otherwise ContainerId in the second slot.
        // For example, if both equal X, the call gets (null, "X").
        GraphicSearchOptions taskSearchOptions = new GraphicSearchOptions {
            Size = 1000,
            Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
            OrderBy = Utils.Utils.GetSortByString(SortBy.Date),
            CompanyId = CompanyId,
            Tenant = TenantId
        }.AppendAnyContainingElementsFilter(
                            Element.ContainerId != Element.VersionId ? Element.VersionId.ToString() : null,
                            Element.ContainerId == Element.VersionId ? Element.ContainerId.ToString() : null)
                        .AppendFieldFilter("Type", TaskTypes);

        var result = await SearchApi.GetGraphicElement(taskSearchOptions);

        if (!result.IsSuccessStatusCode || result.Content == null) {
            return;
        }

        // Ordering is keyed on VersionId, or on ContainerId when VersionId is empty.
        Tasks = result.Content.Values
            .Select(v => v.Document)
            .OrderByVersionId(Element.VersionId != Guid.Empty ? Element.VersionId.ToString() : Element.ContainerId.ToString())
            .ToImmutableList();
    }

    /// <summary>
    /// Called by TaskListComponent with the clicked task. It updates the selection, navigates to
    /// the orchestration or cockpit route depending on IsOrchestrationGraphic, re-renders, opens
    /// the modal and flips ShowDetailContent.
    /// </summary>
    private void ToggleDetailContent(GraphicElement task) {
        CurrentTask = task;
        SelectedShapeId = task.ElementId.ToString()!.ToLower();
        if (IsOrchestrationGraphic) {
            NavigationService.NavigateToOrchestrationGraphic(ElementId, SelectedShapeId);
        }else {
            NavigationService.NavigateToCockpitGraphic(ElementId, SelectedShapeId);
        }
        StateHasChanged();
        
        // Dispatch Detail Modal
        Dispatcher.Dispatch(new OpenDetailModalAction(
            new Guid(SelectedShapeId),
            Tasks.ConvertAll(t => t.ToDetailElement()), null,
            new DetailModalSettings(false, false, false)
        ));
        
        // The flag changes the slide-over's bottom class and is passed back into TaskListComponent
        // on the next render.
        ShowDetailContent = !ShowDetailContent;
    }

    private void ToggleTasks() {
        ShowTasks = !ShowTasks;
    }

    /// <summary>
    /// Sequence numbers are fixed literals, as Blazor's diffing expects; each call site keeps its
    /// own number, so numbers must not be reused when the tree is changed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        // Fullscreen canvas
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-journal-graphic-fullscreen");
        if (!string.IsNullOrWhiteSpace(GraphicJson)) {
            builder.OpenComponent<CanvasComponent>(2);
            builder.AddComponentParameter(3, "CompanyId", CompanyId);
            builder.AddComponentParameter(4, "TenantId", TenantId);
            builder.AddComponentParameter(5, "GraphicJson", GraphicJson);
            builder.AddComponentParameter(6, "SelectedShapeId", SelectedShapeId);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "sy-journal-graphic");

        // Header
        if (ElementId != Guid.Empty) {
            builder.OpenComponent<FullScreenHeaderComponent>(10);
            builder.AddComponentParameter(11, "Element", Element.ToUiElement());
            builder.AddComponentParameter(12, "ElementId", ElementId);
            builder.AddComponentParameter(13, "CompanyId", CompanyId);
            builder.AddComponentParameter(14, "Manuals", Element.Manuals);
            builder.AddComponentParameter(15, "AvailableLayouts", AvailableLayouts);
            builder.AddComponentParameter(16, "IsEditorGraphicExisting", Element.CompressedEditorSvgExists);
            builder.CloseComponent();
        }

        // Task slide-over
        if (Tasks.Any()) {
            builder.OpenElement(17, "div");
            // With ShowDetailContent true, the panel stretches down to "bottom-20 md:bottom-4" to
            // make room for details; otherwise it is "bottom-auto" and sizes to its content.
            builder.AddAttribute(18, "class",
                "sy-journal-graphic-slideover fixed top-20 z-20 right-4 left-4 sm:left-auto sm:w-[400px] " +
                (ShowDetailContent ? "bottom-20 md:bottom-4" : "bottom-auto"));
            builder.AddAttribute(19, "style", "z-index:auto");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "bg-white rounded-lg shadow-lg overflow-hidden");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "p-4");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "id", "toggleTasks");
            // The whole header row toggles ShowTasks; because the callback targets this component,
            // it re-renders after the click.
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleTasks));
            builder.AddAttribute(27, "class", "flex justify-between items-center cursor-pointer");
            builder.AddMarkupContent(28, "<h2 class=\"font-bold text-lg text-trueGray-800\">Tasks</h2>");
            builder.AddMarkupContent(29, "<button type=\"button\"><i class=\"fas fa-chevron-down\"></i></button>");
            builder.CloseElement();
            builder.CloseElement();

            // The list is built only while expanded, and only when an ElementId is set.
            if (ShowTasks && ElementId != Guid.Empty) {
                builder.OpenComponent<TaskListComponent>(30);
                builder.AddComponentParameter(31, "ShowDetailContent", ShowDetailContent);
                builder.AddComponentParameter(32, "OnDetailContentToggled",
                    EventCallback.Factory.Create<GraphicElement>(this, ToggleDetailContent));
                builder.AddComponentParameter(33, "Tasks", Tasks);
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // Back to journal
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "fixed z-30 inset-x-0 bottom-4 flex justify-center w-full pointer-events-none");
        builder.OpenElement(36, "button");
        builder.AddAttribute(37, "class", "btn btn--dark space-x-2 rounded-full pointer-events-auto");
        // The lambda captures ElementId at click time, so it navigates to the journal of the
        // element currently shown.
        builder.AddAttribute(38, "onclick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToJournal(ElementId)));
        builder.AddMarkupContent(39, "<i class=\"fas fa-down-left-and-up-right-to-center\"></i> ");
        builder.OpenElement(40, "span");
        // The cast yields the localized text, or the key itself when no resource entry is found.
        builder.AddContent(41, (string)Localizer["Back_To_Journal"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
