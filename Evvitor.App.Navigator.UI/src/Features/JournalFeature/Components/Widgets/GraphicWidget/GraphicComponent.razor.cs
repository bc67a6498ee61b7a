/*
 * Shows a journal element's graphic on a canvas, adds a fullscreen button and a live-data
 * notification, and turns canvas clicks into Fluxor actions that open the action, detail and
 * subscription modals. On initialization it works out whether the element has live data, using a
 * per-user, per-element local storage flag before asking the live data service, and subscribes to
 * SetLiveDataInfoAction so live data is reloaded or cleared whenever that action is dispatched.
 * Each parameter set loads tasks and navigation items once per element id, then the disabled
 * shapes, which depend on those tasks, and reloads live data when the global date range differs
 * from the element's. Nothing renders until the graphic JSON is present and the disabled-shape
 * step has finished.
 */
using System.Collections.Immutable;
using Blazored.LocalStorage;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Canvas.Models.DataTransfer.Counterparts;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Components;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget;

/// <summary>
///     Journal interface graphic component.
/// </summary>
[Authorize]
public class GraphicComponent : FluxorComponent
{
    /// <summary>
    ///     Content elements of the journal or deep dive or whatever list the graphic is part of.
    ///     These will be matched with the elements in the graphic to determine which shapes are linked to content elements.
    /// </summary>
    [Parameter]
    public ImmutableList<JournalElement> ContentElements { get; set; } = ImmutableList<JournalElement>.Empty;

    /// <summary>
    ///     The id of the company.
    /// </summary>
    [Parameter]
    public string CompanyId { get; init; } = null!;

    [Inject] private IDateService DateService { get; set; } = null!;

    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    ///     Id of the container of the element for which the graphic should be shown.
    /// </summary>
    [Parameter]
    public Guid ContainerId { get; init; }

    /// <summary>
    ///     Id of the element for which the graphic should be shown.
    /// </summary>
    [Parameter]
    public Guid ElementId { get; init; }

    /// <summary>
    ///     The graphic in JSON format.
    /// </summary>
    [Parameter]
    public string GraphicJson { get; init; } = null!;

    [Inject] public IGraphicService GraphicService { get; init; } = null!;

    /// <summary>
    ///     Boolean stating if the graphic should be a cockpit graphic.
    /// </summary>
    [Parameter]
    public bool IsCockpitGraphic { get; init; }

    /// <summary>
    ///     Boolean stating if the graphic should be a orchestration graphic.
    /// </summary>
    [Parameter]
    public bool IsOrchestrationGraphic { get; init; }

    /// <summary>
    ///     Live data in JSON format.
    /// </summary>
    public string? LiveDataJson { get; private set; }

    /// <summary>
    ///     The id of the tenant.
    /// </summary>
    [Parameter]
    public string TenantId { get; init; } = null!;

    /// <summary>
    ///     Id of the version of the element for which the graphic should be shown.
    /// </summary>
    [Parameter]
    public Guid VersionId { get; init; }

    /// <summary>
    /// Fluxor subscriber used to react to SetLiveDataInfoAction dispatched anywhere in the app; the
    /// subscription is tied to this component instance.
    /// </summary>
    [Inject] private IActionSubscriber ActionSubscriber { get; init; } = null!;

    [Inject] private IFeatureService FeatureService { get; init; } = null!;

    /// <summary>
    /// Selected slice of global state holding the live data toggle, the date range and the global
    /// loading flag; it is read in initialization, parameter handling and rendering.
    /// </summary>
    [Inject] private IStateSelection<GlobalState, LiveDataInfo> GlobalLiveDataInfo { get; init; } = null!;

    [Inject] private IStateSelection<GlobalState, UserDto> GlobalUserInfo { get; init; } = null!;

    [Inject] private ILiveDataService LiveDataService { get; init; } = null!;

    [Inject] private ILocalStorageService LocalStorageService { get; init; } = null!;

    [Inject] private INavigationService NavigationService { get; set; } = null!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    /// <summary>
    /// Starts as Guid.Empty, so the first parameter set with a non-empty ElementId counts as an
    /// element change.
    /// </summary>
    private Guid _previousElementId;

    /// <summary>
    /// Per-element live data bookkeeping handed to LiveDataService.LoadLiveData.
    /// LoadedAfterElementChanged starts true and is set to false when the element id changes, which
    /// allows the reload check in OnParametersSetAsync to pass.
    /// </summary>
    private LiveDataInfoForElement _liveDataInfoForElement = new() { LoadedAfterElementChanged = true };

    private CounterpartsDto NavigationItems { get; set; } = new();

    /// <summary>
    /// Id of the shape to highlight; set from the detail modal callback and passed to the canvas.
    /// </summary>
    private string? SelectedShapeId { get; set; }

    /// <summary>
    /// Also acts as the render gate: BuildRenderTree outputs nothing while this is false.
    /// </summary>
    private bool _shapesToDisableLoaded;
    private List<Guid> ShapesToDisable { get; set; } = [];

    /// <summary>
    /// Guards the service calls so tasks and navigation items load once per element id, not on
    /// every parameter set.
    /// </summary>
    private bool _tasksAndNavigationItemsLoaded;
    private ImmutableList<GraphicElement> Tasks { get; set; } = ImmutableList<GraphicElement>.Empty;

    protected override async Task OnInitializedAsync()
    {
        // Selects the global live data info, which is needed to determine when for live data should be loaded,
        // or the GraphicComponent should be reloaded
        GlobalLiveDataInfo.Select(state => state.LiveDataInfo);
        // Selects the global user info, which is needed to load live data
        GlobalUserInfo.Select(state => state.UserInfo);

        // Checking that the key exists separates a cached false from a value that was never
        // cached, so a stored false does not trigger a service call.
        if (await LocalStorageUtils.ElementHasLiveDataKeyExists(LocalStorageService, GlobalUserInfo.Value.Id,
                ElementId.ToString()))
        {
            _liveDataInfoForElement.ElementHasLiveData = await LocalStorageUtils.ElementHasLiveData(LocalStorageService,
                GlobalUserInfo.Value.Id, ElementId.ToString());
        }
        else
        {
            // With no cached flag, any count above zero means the element has live data, and the
            // result is written to local storage so later visits skip this query.
            _liveDataInfoForElement.ElementHasLiveData = await LiveDataService.GetNumberOfElementsWithLiveData(
                ElementId) > 0;
            await LocalStorageUtils.SetElementHasLiveData(LocalStorageService, GlobalUserInfo.Value.Id,
                ElementId.ToString(), _liveDataInfoForElement.ElementHasLiveData);
        }

        // Subscribes to the action that sets the live data info
        ActionSubscriber.SubscribeToAction<SetLiveDataInfoAction>(this, async _ =>
        {
            // Runs on every SetLiveDataInfoAction: loads live data if the global toggle is on and
            // otherwise clears it to an empty string. StateHasChanged is called because this
            // callback does not re-render the component on its own.
            LiveDataJson = GlobalLiveDataInfo.Value.ShowLiveData
                ? await LiveDataService.LoadLiveData(ElementId, _liveDataInfoForElement, GlobalUserInfo,
                    GlobalLiveDataInfo)
                : string.Empty;
            StateHasChanged();
        });

        // OnParametersSetAsync has not run yet, so _previousElementId is still Guid.Empty and this
        // check is in effect "ElementId is not empty".
        if (ElementId != _previousElementId && GlobalLiveDataInfo.Value.ShowLiveData)
        {
            Dispatcher.Dispatch(new LoadLiveDataAction(GlobalLiveDataInfo.Value with { IsLiveDataLoading = true }));
        }

        // The graphic starts without live data; the subscription above fills it later.
        LiveDataJson = string.Empty;

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // A new element id resets both loaded flags, so tasks, navigation items and disabled
        // shapes are fetched again for it.
        if (ElementId != _previousElementId)
        {
            _tasksAndNavigationItemsLoaded = false;
            _shapesToDisableLoaded = false;
        }
        // Checks if the tasks and navigation items already have been loaded, if so this doesn't have to be done again
        if (ElementId != Guid.Empty && VersionId != Guid.Empty && ContainerId != Guid.Empty &&
            !_tasksAndNavigationItemsLoaded)
        {
            // Reached only when all three ids are non-empty; otherwise Tasks stays as it was and
            // the loaded flag stays false.
            Tasks = await GraphicService.GetContentElements(ElementId, TenantId, CompanyId, VersionId, ContainerId);
            // Navigation items are built from the loaded tasks, using the localized label for the
            // navigate entry.
            NavigationItems = GraphicService.GetNavigationItems(Tasks, Localizer["CanvasApp_Navigate_To"]);
            _tasksAndNavigationItemsLoaded = true;
        }

        // Disabled shapes need both the graphic JSON and the loaded tasks. While the feature is on
        // and either is missing, the flag stays false and the component renders nothing.
        if (FeatureService.IsActivated("disable-shapes") && !string.IsNullOrWhiteSpace(GraphicJson) &&
            !_shapesToDisableLoaded && _tasksAndNavigationItemsLoaded)
        {
            ShapesToDisable = GraphicService.GetDisabledShapes(Tasks, GraphicJson);
            _shapesToDisableLoaded = true;
        }
        else if (!FeatureService.IsActivated("disable-shapes"))
        {
            // With the feature off there is nothing to compute, so the flag is set to let
            // rendering go ahead.
            _shapesToDisableLoaded = true;
        }

        // The change is captured before _previousElementId is updated, because the comparison no
        // longer holds once the two are equal.
        var elementIdChanged = ElementId != _previousElementId;
        _previousElementId = ElementId;
        if (elementIdChanged)
        {
            // If the element has changed, the live data has to be loaded again
            _liveDataInfoForElement.LoadedAfterElementChanged = false;
        }

        // Live data is reloaded only when no load is running, the element has changed since the
        // last load, the element has live data, the global toggle is on, and the global start or
        // end date differs from the dates on the element's info. Example: switching to another
        // element while the global range differs from the element's stored range passes every
        // check.
        if (!_liveDataInfoForElement.IsLoading
            && !_liveDataInfoForElement.LoadedAfterElementChanged
            && _liveDataInfoForElement.ElementHasLiveData
            && GlobalLiveDataInfo.Value.ShowLiveData
            && (GlobalLiveDataInfo.Value.EndDate != _liveDataInfoForElement.EndDate
                || GlobalLiveDataInfo.Value.StartDate != _liveDataInfoForElement.StartDate))
        {
            LiveDataJson = await LiveDataService.LoadLiveData(ElementId, _liveDataInfoForElement, GlobalUserInfo,
                GlobalLiveDataInfo);
        }
    }

    /// <summary>
    /// Orchestration takes precedence over cockpit if both flags are set; with neither set, the
    /// standard graphic view opens with the "swimlane-roles_horizontal" layout.
    /// </summary>
    private void NavigateToGraphic()
    {
        if (IsOrchestrationGraphic)
        {
            NavigationService.NavigateToOrchestrationGraphic(ElementId, "");
            return;
        }

        if (IsCockpitGraphic)
        {
            NavigationService.NavigateToCockpitGraphic(ElementId, "");
            return;
        }

        NavigationService.NavigateToGraphic(ElementId, null, "swimlane-roles_horizontal");
    }

    /// <summary>
    /// Called by the canvas request button. An id not found among ContentElements dispatches
    /// nothing; otherwise the element is set before the modal is made visible.
    /// </summary>
    private void OpenActionModal(Guid elementId)
    {
        var contentElement = ContentElements.Find(x => x.ElementId == elementId);

        if (contentElement != null)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(contentElement.ToUiElement()));
            Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
        }
    }

    /// <summary>
    /// The tuple comes from the canvas selection. The fallback id is Item2 when it is non-empty,
    /// otherwise Item1. Item1 replaces it when it is non-empty and matches a content element's
    /// VersionId. Example: (v, Guid.Empty) with v a known version id yields v; (x, e) with x not
    /// matching any VersionId yields e.
    /// </summary>
    private void OpenDetailModal((Guid, Guid) args)
    {
        // Check if the element belongs to the content elements
        var elementId = args.Item2 != Guid.Empty ? args.Item2 : args.Item1;

        if (args.Item1 != Guid.Empty && ContentElements.Exists(x => x.VersionId == args.Item1))
        {
            elementId = args.Item1;
        }

        // The detail modal receives every content element so it can move between them, not only
        // the selected one.
        var detailElements = ContentElements.ConvertAll(x => x.ToDetailElement());

        Dispatcher.Dispatch(new OpenDetailModalAction(elementId, detailElements,
            (IDetailElement x) =>
            {
                // When the modal reports a detail element, that element's id becomes the
                // highlighted shape, and the re-render passes it to the canvas.
                SelectedShapeId = x.ElementId.ToString();
                StateHasChanged();
            }));
    }

    /// <summary>
    /// Only the container id, name, type and consolidated type name are passed to the subscription
    /// modal; unknown ids dispatch nothing.
    /// </summary>
    private void OpenSubscriptionModal(Guid elementId)
    {
        var contentElement = ContentElements.Find(x => x.ElementId == elementId);

        if (contentElement != null)
        {
            Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
            {
                ContainerId = contentElement.ContainerId.ToString(),
                Name = contentElement.Name,
                Type = contentElement.Type,
                ConsolidatedTypeName = contentElement.ConsolidatedTypeName
            }));
            Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
        }
    }

    /// <summary>
    /// Sequence numbers are fixed constants so Blazor's diffing can match elements across renders.
    /// The notification is emitted after the three divs are closed, so it sits beside the graphic
    /// wrapper rather than inside it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (string.IsNullOrWhiteSpace(GraphicJson) || !_shapesToDisableLoaded)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-journal-graphic");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container relative");

        builder.OpenComponent<CanvasComponent>(4);
        builder.AddAttribute(5, "CompanyId", CompanyId);
        builder.AddAttribute(6, "TenantId", TenantId);
        builder.AddAttribute(7, "OnElementSelected",
            EventCallback.Factory.Create<(Guid, Guid)>(this, OpenDetailModal));
        builder.AddAttribute(8, "OnRequestButtonClick", EventCallback.Factory.Create<Guid>(this, OpenActionModal));
        builder.AddAttribute(9, "OnSubscriptionButtonClick",
            EventCallback.Factory.Create<Guid>(this, OpenSubscriptionModal));
        // Scrolling is turned off on the embedded canvas; the fullscreen button below opens the
        // full graphic view.
        builder.AddAttribute(10, "ScrollingEnabled", false);
        builder.AddAttribute(11, "GraphicJson", GraphicJson);
        builder.AddAttribute(12, "LiveDataJson", LiveDataJson);
        builder.AddAttribute(13, "NavigationItems", NavigationItems);
        builder.AddAttribute(14, "SelectedShapeId", SelectedShapeId);
        builder.AddAttribute(15, "ShapesToDisable", ShapesToDisable);
        builder.CloseComponent();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "absolute flex justify-center w-full left-0 bottom-0");

        builder.OpenElement(18, "button");
        builder.AddAttribute(19, "class", "btn btn--dark space-x-2 rounded-full");
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToGraphic));
        builder.AddMarkupContent(21, "<i class=\"fas fa-up-right-and-down-left-from-center\"></i>");
        builder.OpenElement(22, "span");
        builder.AddContent(23, Localizer["Journal_Graphic_Fullscreen"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<Notification>(24);
        builder.AddAttribute(25, "Title", Localizer["Journal_Notification_Title"].Value);
        builder.AddAttribute(26, "Dismissable", true);
        // The warning appears only when live data is switched on globally, no global load is in
        // progress, and the element's live data info reports it as not available.
        builder.AddAttribute(27, "IsVisible",
            !_liveDataInfoForElement.IsAvailable
            && GlobalLiveDataInfo.Value.ShowLiveData
            && !GlobalLiveDataInfo.Value.IsLiveDataLoading);
        builder.AddAttribute(28, "Icon", "triangle-exclamation");
        builder.AddAttribute(29, "BackgroundColor", "yellow");
        builder.AddAttribute(30, "IconColor", "yellow");
        builder.AddAttribute(31, "DismissableIconColor", "yellow");
        builder.AddAttribute(32, "Content", (RenderFragment)(content =>
            content.AddContent(33, Localizer["LiveData_Notification_Message"].Value)));
        builder.CloseComponent();
    }
}
