/*
 * Shows one graphic element full screen, reached by company, tenant and element id, with a canvas,
 * a header, a task slide-over, a live-data warning and a button back to the journal. On first
 * initialization it binds its store selections, sets the tenant in the store and works out whether
 * the element has live data, taking the answer from per-user local storage or asking the live data
 * service and then storing the answer. Each time parameters are set it clears the previous
 * element's state and then loads, in order, the element (cache first), its siblings, its content
 * elements, the shapes to disable, the tasks, the navigation items and, when needed, live data.
 * Modals are opened only by dispatching Fluxor actions, and the callbacks handed to those actions
 * navigate away or change the selected shape. The render tree is built by hand, and the canvas
 * appears only once the graphic JSON is set and the disabled-shape list is settled.
 */
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using System.Collections.Immutable;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Canvas.Models.DataTransfer.Counterparts;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Graphic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Components;

[Authorize]
[Layout(typeof(FullScreenLayout))]
[Route("/{CompanyId}/{TenantId}/graphic/{ElementId:guid}")]
public class GraphicsPage : FluxorComponent
{
    /// <summary>
    /// Layout keys tried in this order when no requested layout is found; the first one present
    /// becomes the default.
    /// </summary>
    private const string SwimLaneRolesHorizontalKey = "swimlane-roles_horizontal";
    private const string SwimLaneAppsHorizontalKey = "swimlane-apps_horizontal";
    private const string FlowHorizontalKey = "flow_horizontal";

    /// <summary>
    /// Element id seen by the last OnParametersSetAsync, used to detect navigation to another
    /// element; it starts as Guid.Empty, so the first non-empty id counts as a change.
    /// </summary>
    private Guid _previousElementId;
    /// <summary>
    /// Gates canvas rendering: ClearOldData sets it to false, and it becomes true once disabled
    /// shapes are computed or when the "disable-shapes" feature is off.
    /// </summary>
    private bool _shapesToDisableLoaded;

    [Parameter]
    public string CompanyId { get; init; }

    [Parameter]
    public Guid ElementId { get; set; }

    /// <summary>
    /// Requested layout key from the query string; when empty or not found, GetLayoutToRender falls
    /// back to the default layout.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "layoutType")]
    public string LayoutType { get; init; }

    /// <summary>
    /// Comes from the query string and is also overwritten by the content-element detail modal
    /// callback; OnParametersSetAsync parses it with new Guid, so it must hold a GUID string.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "selectedShapeId")]
    public string SelectedShapeId { get; set; }

    [Parameter]
    public string TenantId { get; init; }

    /// <summary>
    /// Flipped by ToggleDetailContent; it switches the slide-over's bottom classes and is passed to
    /// TaskListComponent.
    /// </summary>
    internal bool ShowDetailContent { get; set; }

    internal bool ShowTasks { get; set; }

    [Inject]
    private IDateService DateService { get; set; }
    [Inject]
    private IActionSubscriber ActionSubscriber { get; init; }

    [Inject]
    private OrchestrationGraphicHttpClientFactory Client { get; init; }

    /// <summary>
    /// Live data state for this page, passed to LiveDataService.LoadLiveData; IsAvailable starts
    /// true, so the live-data warning stays hidden, and LoadedAfterElementChanged is reset to false
    /// whenever the element id changes.
    /// </summary>
    private LiveDataInfoForElement _liveDataInfoForElement = new()
    {
        IsAvailable = true,
        LoadedAfterElementChanged = true
    };

    private GraphicElement CurrentTask { get; set; }

    [Inject]
    private IDetailsService DetailsService { get; init; }
    /// <summary>
    /// Cached elements keyed by element id, checked before GraphicService in LoadGraphicElement.
    /// </summary>
    [Inject]
    private IStateSelection<GraphicState, ImmutableDictionary<Guid, GraphicElement>> ElementCache { get; init; }

    internal GraphicElement Element { get; set; } = new();
    private ImmutableList<GraphicElement> AvailableContentElements { get; set; } = ImmutableList<GraphicElement>.Empty;
    /// <summary>
    /// The list instance is kept for the page's life and is cleared and refilled in place, so the
    /// header always receives the same reference.
    /// </summary>
    private List<LayoutType> AvailableLayouts { get; init; } = [];

    [Inject]
    private IFeatureService FeatureService { get; init; }

    [Inject]
    private IStateSelection<GlobalState, LiveDataInfo> GlobalLiveDataInfo { get; init; }
    [Inject]
    private IStateSelection<GlobalState, UserDto> GlobalUserInfo { get; init; }

    private string GraphicJson { get; set; }

    [Inject]
    private IGraphicService GraphicService { get; init; }

    private DetailsInformation DetailsInformation { get; set; } = new();
    /// <summary>
    /// Bound to the header toggle; when false, selections from the canvas, the task list or the
    /// query string open no detail modal.
    /// </summary>
    private bool EnableDetailsModalForContentElements { get; set; } = true;
    /// <summary>
    /// When true, LoadGraphicElement takes the layouts from _orchestrationResultJson instead of
    /// decompressing the element's layouts.
    /// </summary>
    private bool IsOrchestrationGraphic { get; set; } = false;
    private string LiveDataJson { get; set; }

    [Inject]
    private ILiveDataService LiveDataService { get; init; }

    [Inject]
    private ILocalStorageService LocalStorageService { get; init; }


    private CounterpartsDto NavigationItems { get; set; } = new();
    [Inject]
    private INavigationService NavigationService { get; set; }
    /// <summary>
    /// Cleared in place by ClearOldData and replaced by GraphicService.GetDisabledShapes; passed to
    /// the canvas.
    /// </summary>
    private List<Guid> ShapesToDisable { get; set; } = [];

    private ImmutableList<GraphicElement> Tasks { get; set; } = ImmutableList<GraphicElement>.Empty;
    private string _orchestrationResultJson = string.Empty;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Picks the layout to draw from a JSON array of layouts: the requested key if present, else
    /// the first preferred key found, else the first entry. For example, with keys
    /// [flow_horizontal, swimlane-apps_horizontal] and layoutType "x", the result is
    /// swimlane-apps_horizontal; an empty array gives null.
    /// </summary>
    private static void GetLayoutToRender(string resultJson, out ResultLayout layoutToRender,
        string layoutType = "")
    {
        if (string.IsNullOrWhiteSpace(resultJson))
        {
            layoutToRender = null;
            return;
        }

        var layoutContent = JsonConvert.DeserializeObject<List<ResultLayout>>(resultJson);
        var defaultLayout = layoutContent.Find(x => x.Key == SwimLaneRolesHorizontalKey)
                            ?? layoutContent.Find(x => x.Key == SwimLaneAppsHorizontalKey) ??
                            layoutContent.Find(x => x.Key == FlowHorizontalKey) ??
                            layoutContent.FirstOrDefault();

        layoutToRender = !string.IsNullOrWhiteSpace(layoutType) ? layoutContent.Find(x => x.Key == layoutType) ?? defaultLayout : defaultLayout;
    }

    /// <summary>
    /// Drops the SetLiveDataInfoAction handler registered in OnInitializedAsync, so it no longer
    /// runs against this component after disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ActionSubscriber.UnsubscribeFromAllActions(this);
        }
        base.Dispose(disposing);
    }
    protected override async Task OnInitializedAsync()
    {
        // Selectors are set here, before any .Value is read below.
        GlobalLiveDataInfo.Select(state => state.LiveDataInfo);
        ElementCache.Select(state => state.CachedElements);
        GlobalUserInfo.Select(state => state.UserInfo);

        // The live data searches read the tenant from the store, so it follows the route as on the journal.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));

        // The per-user, per-element flag in local storage spares a service call; on a miss, the
        // element has live data when the service's count is above zero, and that answer is stored
        // for the next visit.
        if (await LocalStorageUtils.ElementHasLiveDataKeyExists(LocalStorageService, GlobalUserInfo.Value.Id, ElementId.ToString()))
        {
            _liveDataInfoForElement.ElementHasLiveData =
                await LocalStorageUtils.ElementHasLiveData(LocalStorageService, GlobalUserInfo.Value.Id, ElementId.ToString());
        }
        else
        {
            _liveDataInfoForElement.ElementHasLiveData =
                await LiveDataService.GetNumberOfElementsWithLiveData(ElementId) > 0;

            await LocalStorageUtils.SetElementHasLiveData(LocalStorageService, GlobalUserInfo.Value.Id, ElementId.ToString(),
                _liveDataInfoForElement.ElementHasLiveData);
        }

        // Each SetLiveDataInfoAction reloads live data, or clears it when ShowLiveData is off at
        // that moment, then re-renders.
        ActionSubscriber.SubscribeToAction<SetLiveDataInfoAction>(this, async _ =>
        {
            LiveDataJson = GlobalLiveDataInfo.Value.ShowLiveData
                ? await LiveDataService.LoadLiveData(ElementId, _liveDataInfoForElement, GlobalUserInfo, GlobalLiveDataInfo)
                : string.Empty;

            StateHasChanged();
        });

        // _previousElementId is still Guid.Empty here, so any non-empty ElementId dispatches a
        // load, marked as loading through a copy of the global live data info.
        if (ElementId != _previousElementId && GlobalLiveDataInfo.Value.ShowLiveData)
        {
            Dispatcher.Dispatch(new LoadLiveDataAction(GlobalLiveDataInfo.Value with { IsLiveDataLoading = true }));
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// ClearOldData runs first so nothing from the previous element survives a route change, and
    /// LoadGraphicElement must come before the sibling and content loads because they read
    /// Element's parent, VersionId and ContainerId.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        ClearOldData();

        await LoadGraphicElement();

        await LoadSiblingElements();

        AvailableContentElements = await GraphicService.GetContentElements(ElementId, TenantId, CompanyId,
            Element.VersionId, Element.ContainerId);

        // Load shapes to disable
        if (FeatureService.IsActivated("disable-shapes")
            && !string.IsNullOrWhiteSpace(GraphicJson) && !_shapesToDisableLoaded)
        {
            ShapesToDisable = GraphicService.GetDisabledShapes(AvailableContentElements, GraphicJson);
            _shapesToDisableLoaded = true;
        } else if (!FeatureService.IsActivated("disable-shapes"))
        {
            _shapesToDisableLoaded = true;
        }

        // Tasks are the content elements whose type is one of Constants.GetContentTypes(); they
        // decide whether the slide-over shows and are searched by the action and subscription
        // modals.
        Tasks = AvailableContentElements.Where(t => Constants.GetContentTypes().Contains(t.Type)).ToImmutableList();
        NavigationItems =
            GraphicService.GetNavigationItems(AvailableContentElements, Localizer["CanvasApp_Navigate_To"], true);

        // Compared before _previousElementId is overwritten, otherwise a change could never be
        // seen.
        var isElementIdChanged = ElementId != _previousElementId;
        _previousElementId = ElementId;

        if (isElementIdChanged)
        {
            _liveDataInfoForElement.LoadedAfterElementChanged = false;
        }

        // Live data is loaded here only if no load is running, the element changed, the element
        // has live data, live data is switched on, and the global date range differs from the one
        // kept in _liveDataInfoForElement.
        if (!_liveDataInfoForElement.IsLoading
            && !_liveDataInfoForElement.LoadedAfterElementChanged
            && _liveDataInfoForElement.ElementHasLiveData && GlobalLiveDataInfo.Value.ShowLiveData
            && (GlobalLiveDataInfo.Value.EndDate != _liveDataInfoForElement.EndDate
                || GlobalLiveDataInfo.Value.StartDate != _liveDataInfoForElement.StartDate))
        {
            LiveDataJson = await LiveDataService.LoadLiveData(ElementId, _liveDataInfoForElement, GlobalUserInfo, GlobalLiveDataInfo);
        }

        // A shape id from the query string opens the detail modal with that id as VersionId and an
        // empty ContainerId, so it is used as the preselection.
        if (!string.IsNullOrWhiteSpace(SelectedShapeId))
        {
            OpenDetailModalForContentElements((new Guid(SelectedShapeId), Guid.Empty));
        }

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Resets every per-element value; the lists are cleared in place rather than replaced.
    /// </summary>
    private void ClearOldData()
    {
        Element = new GraphicElement();
        GraphicJson = string.Empty;
        LiveDataJson = string.Empty;

        ShowTasks = false;
        Tasks = ImmutableList<GraphicElement>.Empty;
        NavigationItems = new CounterpartsDto();
        AvailableContentElements = ImmutableList<GraphicElement>.Empty;

        AvailableLayouts.Clear();
        DetailsInformation = new DetailsInformation();

        IsOrchestrationGraphic = false;

        ShapesToDisable.Clear();
        _shapesToDisableLoaded = false;
    }

    /// <summary>
    /// With an empty id and mockup views off, it logs and returns, leaving the empty Element from
    /// ClearOldData; with mockup views on, an empty id still goes through cache and service.
    /// </summary>
    private async Task LoadGraphicElement()
    {
        if (ElementId == Guid.Empty && !FeatureService.IsActivated("enable-mockup-views"))
        {
            Log.Error("Could not load tasks because the current graphic element did not have an Id.");
            return;
        }

        // Load from cache
        if (ElementCache.Value.TryGetValue(ElementId, out var cachedElement))
        {
            Element = cachedElement;
        }
        // Or load from service again
        else
        {
            // Elements fetched from the service are added to the store cache, so the next visit to
            // the same id skips the call.
            Element = await GraphicService.GetGraphicElement(ElementId, TenantId, CompanyId);
            Dispatcher.Dispatch(new AddGraphicElementToCacheAction(Element));
        }

        // Offers every layout type except "flow", sorted by name descending; for example, names
        // flow, bpmn, swimlane become swimlane, bpmn.
        if (Element?.CompressedLayoutsInfo?.LayoutTypes != null)
        {
            AvailableLayouts.Clear();
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo.LayoutTypes.Where(x => x.Name != "flow").OrderByDescending(order => order.Name));
        }

        if (!string.IsNullOrWhiteSpace(Element.CompressedLayouts))
        {
            var resultJson = !IsOrchestrationGraphic
                ? Element.CompressedLayouts.DecompressBrotliString()
                : _orchestrationResultJson;

            // LayoutType from the query string picks the initial layout; an unknown value falls
            // back to the default order.
            GetLayoutToRender(resultJson, out var layoutToRender, LayoutType);
            if (layoutToRender != null)
            {
                // The layout's Value is read as a JValue that holds a string, and that raw JSON
                // string is what the canvas receives.
                GraphicJson = (string)((Newtonsoft.Json.Linq.JValue)layoutToRender.Value).Value;
                // Queues a render with the new JSON; the canvas itself still waits on
                // _shapesToDisableLoaded.
                StateHasChanged();
            }
        }
    }

    private async Task LoadSiblingElements()
    {
        // Without a parent container id there are no siblings to fetch; the reset
        // DetailsInformation is only marked as no longer loading.
        if (string.IsNullOrWhiteSpace(Element?.ParentElement?.ContainerId))
        {
            DetailsInformation.IsLoading = false;
            return;
        }

        // A container id that does not parse as a GUID is sent as Guid.Empty.
        var siblingElements =
            await DetailsService.GetSiblingDetailElements(
                Guid.TryParse(Element.ParentElement.ContainerId, out var containerId) ? containerId : Guid.Empty,
                CompanyId,
                TenantId);

        DetailsInformation.SiblingDetailElements = siblingElements
            .Select(x => x.ToDetailElement()).ToList();
        // Maps each sibling's id to whether it has an editor SVG, which OpenDetailModal uses to
        // pick the navigation target.
        DetailsInformation.SvgGraphicEnabledSiblingElements = siblingElements.ToDictionary(x => x.ElementId, x => x.CompressedEditorSvgExists);
        DetailsInformation.IsLoading = false;
    }

    /// <summary>
    /// Re-decompresses the element's layouts and swaps the displayed layout; if no layout is found,
    /// GraphicJson keeps its current value.
    /// </summary>
    private void OnLayoutChanged(string layoutType)
    {
        GetLayoutToRender(Element.CompressedLayouts.DecompressBrotliString(), out var layoutToRender, layoutType);

        if (layoutToRender != null)
        {
            GraphicJson = (string)((Newtonsoft.Json.Linq.JValue)layoutToRender.Value).Value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Ids not found among Tasks are ignored; otherwise the element is set first and the modal is
    /// shown second.
    /// </summary>
    private void OpenActionModal(Guid elementId)
    {
        var elementFound = Tasks.Find(x => x.ElementId == elementId);

        if (elementFound != null)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(elementFound.ToUiElement()));
            Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
        }
    }

    /// <summary>
    /// Opens the detail modal over the sibling elements; choosing a sibling goes to its editor
    /// graphic when it has an editor SVG, otherwise to its plain graphic.
    /// </summary>
    private void OpenDetailModal(Guid elementId)
    {
        Dispatcher.Dispatch(
            new OpenDetailModalAction(elementId, DetailsInformation.SiblingDetailElements, x =>
            {
                if (!DetailsInformation.SvgGraphicEnabledSiblingElements[x.ElementId])
                {
                    NavigationService.NavigateToGraphic(x.ElementId);
                    return;
                }

                NavigationService.NavigateToEditorGraphic(x.ElementId);
            }, new DetailModalSettings(false, false, false)));
    }

    /// <summary>
    /// Receives (VersionId, ContainerId) from the canvas, the task list or the query string, and
    /// opens the detail modal over all content elements.
    /// </summary>
    private void OpenDetailModalForContentElements((Guid VersionId, Guid ContainerId) args)
    {
        if (!EnableDetailsModalForContentElements)
        {
            return;
        }

        // ContainerId is preferred when set; for example, (V1, C1) gives C1 and (V1, Guid.Empty)
        // gives V1.
        var preselectedShapeId = args.ContainerId != Guid.Empty ? args.ContainerId : args.VersionId;

        // If id matches element's VersionId, change preselection to fix id mismatch
        // because variables are inconsistent
        if (args.VersionId != Guid.Empty && AvailableContentElements.Exists(x => x.VersionId == args.VersionId))
        {
            // If some content element has VersionId V1, then (V1, C1) preselects V1 instead of C1.
            preselectedShapeId = args.VersionId;
        }

        var siblingDetailElements = AvailableContentElements
            .ConvertAll(x => x.ToDetailElement());

        Dispatcher.Dispatch(
            new OpenDetailModalAction(preselectedShapeId, siblingDetailElements, x =>
            {
                // Choosing an element in the modal becomes the canvas selection, which reaches the
                // canvas on the re-render.
                SelectedShapeId = x.ElementId.ToString();
                StateHasChanged();
            }, new DetailModalSettings(false, false, true)));
    }

    /// <summary>
    /// Same lookup as OpenActionModal; the subscription element gets the task's ContainerId as a
    /// string along with its name and types.
    /// </summary>
    private void OpenSubscriptionModal(Guid elementId)
    {
        var elementFound = Tasks.Find(x => x.ElementId == elementId);

        if (elementFound != null)
        {
            Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
            {
                ContainerId = elementFound.ContainerId.ToString(),
                Name = elementFound.Name,
                Type = elementFound.Type,
                ConsolidatedTypeName = elementFound.ConsolidatedTypeName
            }));
            Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
        }
    }

    /// <summary>
    /// The modal is opened on every call, both when the detail content is being shown and when it
    /// is being hidden.
    /// </summary>
    private void ToggleDetailContent(GraphicElement task)
    {
        CurrentTask = task;
        OpenDetailModalForContentElements((CurrentTask.VersionId, CurrentTask.ContainerId));
        ShowDetailContent = !ShowDetailContent;
    }

    private void ToggleTasks()
    {
        ShowTasks = !ShowTasks;
    }

    /// <summary>
    /// Sequence numbers are fixed constants per position, which Blazor's diffing relies on; the
    /// canvas block renders only when GraphicJson is set and the disabled-shape list is settled.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrWhiteSpace(GraphicJson) && _shapesToDisableLoaded)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "sy-journal-graphic-fullscreen");
            builder.OpenComponent<CanvasComponent>(2);
            builder.AddComponentParameter(3, "CompanyId", CompanyId);
            builder.AddComponentParameter(4, "TenantId", TenantId);
            builder.AddComponentParameter(5, "OnElementSelected",
                EventCallback.Factory.Create<(Guid, Guid)>(this, OpenDetailModalForContentElements));
            builder.AddComponentParameter(6, "OnSubscriptionButtonClick",
                EventCallback.Factory.Create<Guid>(this, OpenSubscriptionModal));
            builder.AddComponentParameter(7, "OnRequestButtonClick",
                EventCallback.Factory.Create<Guid>(this, OpenActionModal));
            builder.AddComponentParameter(8, "GraphicJson", GraphicJson);
            builder.AddComponentParameter(9, "SelectedShapeId", SelectedShapeId);
            builder.AddComponentParameter(10, "LiveDataJson", LiveDataJson);
            builder.AddComponentParameter(11, "NavigationItems", NavigationItems);
            builder.AddComponentParameter(12, "ShapesToDisable", ShapesToDisable);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "sy-journal-graphic");

        // The header needs a real element id, so it is skipped for an empty id.
        if (ElementId != Guid.Empty)
        {
            builder.OpenComponent<FullScreenHeaderComponent>(15);
            builder.AddComponentParameter(16, "Element", Element.ToUiElement());
            builder.AddComponentParameter(17, "ElementId", ElementId);
            builder.AddComponentParameter(18, "CompanyId", CompanyId);
            builder.AddComponentParameter(19, "Manuals", Element.Manuals);
            builder.AddComponentParameter(20, "AvailableLayouts", AvailableLayouts);
            builder.AddComponentParameter(21, "IsEditorGraphicExisting", Element.CompressedEditorSvgExists);
            builder.AddComponentParameter(22, "OnOpenDetailModal",
                EventCallback.Factory.Create<Guid>(this, () => OpenDetailModal(ElementId)));
            builder.AddComponentParameter(23, "OnLayoutChanged",
                EventCallback.Factory.Create<string>(this, OnLayoutChanged));
            builder.AddComponentParameter(24, "DetailsInformation", DetailsInformation);
            builder.AddComponentParameter(25, "DetailsModalToggle", EnableDetailsModalForContentElements);
            builder.AddComponentParameter(26, "OnDetailsModalToggle",
                EventCallback.Factory.Create<bool>(this, value => EnableDetailsModalForContentElements = value));
            builder.CloseComponent();
        }

        // The slide-over exists only when there are tasks, and it stretches to the bottom while
        // detail content is shown.
        if (Tasks.Any())
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class",
                "sy-journal-graphic-slideover fixed top-36 lg:top-20 z-20 right-4 left-4 sm:left-auto sm:w-[400px] "
                + (ShowDetailContent ? "bottom-20 md:bottom-4" : "bottom-auto"));
            builder.AddAttribute(29, "style", "z-index:auto");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "bg-white rounded-lg shadow-lg overflow-hidden");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "p-4");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "id", "toggleTasks");
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleTasks));
            builder.AddAttribute(37, "class", "flex justify-between items-center cursor-pointer");
            builder.AddMarkupContent(38, "<h2 class=\"font-bold text-lg text-trueGray-800\">Tasks</h2>");
            builder.AddMarkupContent(39, "<button type=\"button\"><i class=\"fas fa-chevron-down\"></i></button>");
            builder.CloseElement();
            builder.CloseElement();

            // The task list renders only while the slide-over is expanded through ToggleTasks.
            if (ShowTasks && ElementId != Guid.Empty)
            {
                builder.OpenComponent<TaskListComponent>(40);
                builder.AddComponentParameter(41, "ShowDetailContent", ShowDetailContent);
                builder.AddComponentParameter(42, "OnDetailContentToggled",
                    EventCallback.Factory.Create<GraphicElement>(this, ToggleDetailContent));
                builder.AddComponentParameter(43, "Tasks", Tasks);
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        if (!string.IsNullOrWhiteSpace(GraphicJson))
        {
            builder.OpenComponent<Notification>(44);
            builder.AddComponentParameter(45, "Title", Localizer["Journal_Notification_Title"].Value);
            builder.AddComponentParameter(46, "Dismissable", true);
            // The warning shows only when live data is unavailable for this element, live data is
            // switched on and no load is running.
            builder.AddComponentParameter(47, "IsVisible",
                !_liveDataInfoForElement.IsAvailable
                && GlobalLiveDataInfo.Value.ShowLiveData
                && !GlobalLiveDataInfo.Value.IsLiveDataLoading);
            builder.AddComponentParameter(48, "Icon", "triangle-exclamation");
            builder.AddComponentParameter(49, "BackgroundColor", "yellow");
            builder.AddComponentParameter(50, "IconColor", "yellow");
            builder.AddComponentParameter(51, "DismissableIconColor", "yellow");
            // Content is passed as a RenderFragment that writes the localized message.
            builder.AddAttribute(52, "Content", (RenderFragment)(content =>
                content.AddContent(53, Localizer["LiveData_Notification_Message"].Value)));
            builder.CloseComponent();
        }

        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "fixed z-30 inset-x-0 bottom-16 md:bottom-4 flex justify-center w-full pointer-events-none");
        builder.OpenElement(56, "button");
        builder.AddAttribute(57, "class", "btn btn--dark space-x-2 rounded-full pointer-events-auto");
        // Returns to the journal view of the same element.
        builder.AddAttribute(58, "onclick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToJournal(ElementId)));
        builder.AddMarkupContent(59, "<i class=\"fas fa-down-left-and-up-right-to-center\"></i> ");
        builder.OpenElement(60, "span");
        builder.AddContent(61, Localizer["Back_To_Journal"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
