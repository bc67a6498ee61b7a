/*
 * Hosts a JavaScript canvas app inside a div and keeps it in step with the component's parameters.
 * On initialization it resolves the canvas app URL from global state or the navigator API. It
 * registers a .NET reference so script can call back into the JSInvokable methods, reads a
 * "select" query value and reloads everything whenever a SetConfigurationAction arrives. Each
 * parameter set first tries to initialize the canvas app, waiting for its script files, then sends
 * only the changed graphic, selection, live data and counterparts as one batch. Disposal
 * unsubscribes, releases the reference and asks script to dispose the app.
 */
using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Canvas.Models.DataTransfer.Counterparts;

using Serilog;

using System.Globalization;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Components;

[Authorize]
public class CanvasComponent : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// True only after initializeCanvasApp was called; it gates data loading and the
    /// disposeCanvasApp call.
    /// </summary>
    private bool _canvasAppInitialized;
    private bool _isDisposed;

    /// <summary>
    /// Unique per instance ("N" gives 32 hex digits without hyphens); used as the div id and passed
    /// to initializeCanvasApp so script finds its host element.
    /// </summary>
    private string Id { get; } = $"canvas_{Guid.NewGuid():N}";
    /// <summary>
    /// These hold the values last sent to the canvas app, so LoadDataOfCanvasApp can send only what
    /// changed.
    /// </summary>
    private string _previousGraphicJson;
    private string _previousLiveDataJson;
    private string _previousSelectedShapeId;
    private DotNetObjectReference<CanvasComponent> _thisRef;
    /// <summary>
    /// Starts as an empty instance so AreNavigationItemsChanged never dereferences a null previous
    /// object.
    /// </summary>
    private CounterpartsDto _previousNavigationItems = new CounterpartsDto();

    [Inject] private IActionSubscriber ActionSubscriber { get; init; }
    
    private string CanvasAppUrl { get; set; }
    [Inject] private IDateService DateService { get; set; }

    [Inject] private IState<GlobalState> GlobalState { get; init; }
    [Inject] private IGraphicService GraphicService { get; init; }

    [Inject] private IJSRuntime JSRuntime { get; init; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private ISearchApi SearchApi { get; init; }

    [Inject] private INavigatorApi NavigatorApi { get; init; }

    [Inject] private ICultureService CultureService { get; init; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    [Parameter]
    public string CompanyId { get; init; }

    [Parameter]
    public string GraphicJson { get; init; }

    [Parameter]
    public string LiveDataJson { get; init; }

    [Parameter]
    public CounterpartsDto NavigationItems { get; init; }

    [Parameter]
    public EventCallback<(Guid, Guid)> OnElementSelected { get; init; }

    [Parameter]
    public EventCallback<Guid> OnRequestButtonClick { get; init; }

    [Parameter]
    public EventCallback<Guid> OnSubscriptionButtonClick { get; init; }

    [Parameter]
    public bool ScrollingEnabled { get; init; } = true;

    /// <summary>
    /// Set by the JS callbacks and by a non-empty "select" query value; a callback with an
    /// unparsable id resets it to null.
    /// </summary>
    public Guid? SelectedElementId { get; internal set; }

    [Parameter]
    public string SelectedShapeId { get; set; }

    [Parameter]
    public string TenantId { get; init; }

    [Parameter]
    public List<Guid> ShapesToDisable { get; init; }

    /// <summary>
    /// If either dictionary is null, they count as changed unless both are null. Otherwise the key
    /// count, each key and each value sequence in order must match. Equal counts plus every
    /// previous key found means both key sets are equal. Example: same key with [a,b] before and
    /// [b,a] now passes the count check but fails SequenceEqual, so it returns true.
    /// </summary>
    private static bool AreNavigationItemsChanged(CounterpartsDto previousNavigationItems, CounterpartsDto navigationItems)
    {
        if (previousNavigationItems.Counterparts == null || navigationItems.Counterparts == null)
        {
            return previousNavigationItems.Counterparts != navigationItems.Counterparts;
        }

        if (previousNavigationItems.Counterparts.Count != navigationItems.Counterparts.Count)
        {
            return true;
        }

        foreach (var pair in previousNavigationItems.Counterparts)
        {
            if (!navigationItems.Counterparts.TryGetValue(pair.Key, out var value))
            {
                return true;
            }

            if (pair.Value.Count() != value.Count())
            {
                return true;
            }

            if (!pair.Value.SequenceEqual(value))
            {
                return true;
            }
        }

        return false;
    }

    public async ValueTask DisposeAsync()
    {
        // Delegates to Dispose(true), which ignores repeated calls.
        await Dispose(true);
        GC.SuppressFinalize(this);
    }

    [JSInvokable]
    public async Task NavigateToPredecessorOrSuccessor(string id, string type = "navigation_journal")
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            return;
        }

        var guid = Guid.Empty;
        if (!Guid.TryParse(id.Split('_')[0], out var versionId))
        {
            if (!Guid.TryParse(id.Split('_')[1], out guid))
            {
                return;
            }
        }

        var graphicElement = await GraphicService.GetGraphicElement(versionId != Guid.Empty ? versionId : guid, TenantId, CompanyId);

        // An element with an empty VersionId ends the call without any navigation.
        if (graphicElement.VersionId == Guid.Empty)
        {
            return;
        }

        if (type == "navigation_graphic")
        {
            NavigationService.NavigateToGraphic(graphicElement.VersionId);
        }
        else
        {
            await NavigationService.NavigateToElement(graphicElement);
        }
    }

    [JSInvokable]
    [Obsolete("OpenDetailModalWithFullVersions is used instead. This method provides backwards compatibility with clients that have the old JavaScript file cached.")]
    public async Task OpenDetailModal(string selectedElementId)
    {
        // Passes the one id as both members of the tuple, because this variant receives no
        // separate container id.
        SelectedElementId = Guid.TryParse(selectedElementId, out var elemId) ? elemId : null;

        if (SelectedElementId != null)
        {
            await OnElementSelected.InvokeAsync((elemId, elemId));
        }
    }

    [JSInvokable]
    public async Task OpenDetailModalWithFullVersions(string versionIdString, string containerIdString)
    {
        // An empty version id is treated like an unparsable one, so the container id can fill
        // SelectedElementId. Example: version "00000000-…" and a valid container give
        // SelectedElementId = container and the callback (Guid.Empty, container).
        SelectedElementId = Guid.TryParse(versionIdString, out var versionId) && versionId != Guid.Empty
            ? versionId
            : null;

        if (Guid.TryParse(containerIdString, out var entityId) && SelectedElementId == null)
        {
            SelectedElementId = entityId;
        }

        // The callback fires if either id is non-empty; when both fail, only SelectedElementId is
        // cleared.
        if (versionId != Guid.Empty || entityId != Guid.Empty)
        {
            await OnElementSelected.InvokeAsync((versionId, entityId));
        }
    }

    [JSInvokable]
    public async Task OpenRequestModal(string requestElementId)
    {
        // An unparsable id clears the selection and skips the callback; the same holds for the
        // subscription variant below.
        SelectedElementId = Guid.TryParse(requestElementId, out var reqElemId) ? reqElemId : null;

        if (SelectedElementId != null)
        {
            await OnRequestButtonClick.InvokeAsync(reqElemId);
        }
    }

    [JSInvokable]
    public async Task OpenSubscriptionModal(string subscriptionElementId)
    {
        SelectedElementId = Guid.TryParse(subscriptionElementId, out var subscriptionElemId) ? subscriptionElemId : null;

        if (SelectedElementId != null)
        {
            await OnSubscriptionButtonClick.InvokeAsync(subscriptionElemId);
        }
    }

    protected virtual async Task Dispose(bool disposing)
    {
        // Makes repeated disposal a no-op.
        if (_isDisposed) return;
        if (disposing)
        {
            // Unsubscribing first keeps a late SetConfigurationAction from reloading the app while
            // it is being disposed.
            ActionSubscriber.UnsubscribeFromAllActions(this);
            _thisRef?.Dispose();

            if (_canvasAppInitialized)
            {
                _canvasAppInitialized = await JSRuntime.InvokeAsync<bool>("disposeCanvasApp");
            }
        }

        _isDisposed = true;
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Runs before the reference is registered, so CanvasAppUrl is known when
        // OnParametersSetAsync calls LoadCanvasApp.
        await LoadConfigurationAsync();

        _thisRef = DotNetObjectReference.Create(this);
        // Lets script invoke the JSInvokable methods on this instance; the reference is released
        // in Dispose.
        await JSRuntime.InvokeVoidAsync("setDotnetReference", _thisRef);

        // A "select" query value that parses to a non-empty Guid preselects that element.
        var queryParameters = QueryHelpers.ParseQuery(NavigationService.ToAbsoluteUri(NavigationService.Uri).Query);
        if (queryParameters.TryGetValue("select", out var value) &&
            Guid.TryParse(value, out var selectedElementId) &&
            selectedElementId != Guid.Empty)
        {
            SelectedElementId = selectedElementId;
        }

        // After a configuration change the URL is reloaded and the component re-rendered, so the
        // head script uses the new URL, before the app is initialized again and data pushed.
        ActionSubscriber.SubscribeToAction<SetConfigurationAction>(this, async _ =>
        {
            await LoadConfigurationAsync();
            await InvokeAsync(StateHasChanged);
            _canvasAppInitialized = await LoadCanvasApp();
            await LoadDataOfCanvasApp();
        });
    }

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        // A failed attempt (no URL, files not ready, no graphic) leaves the flag false, so the
        // next parameter set tries again.
        if (!_canvasAppInitialized)
        {
            _canvasAppInitialized = await LoadCanvasApp();
        }

        await LoadDataOfCanvasApp();
        await base.OnParametersSetAsync();
    }

    private async Task<int> GetFamilyRootLanguageLcid(int lcid)
    {
        // Maps a language to one fixed LCID for its family. Example: 2055 has
        // TwoLetterISOLanguageName "de" and returns 1031. Languages not listed fall back to the
        // stored culture, giving 1031 for German and 1033 for anything else.
        var cultures = new Dictionary<string, int>
        {
            ["de"] = 1031, ["en"] = 1033, ["zh"] = 2052, ["it"] = 1040, ["es"] = 3082, ["fr"] = 1036, ["ja"] = 1041
        };
        var cultureName = CultureInfo.GetCultureInfo(lcid).TwoLetterISOLanguageName;

        if (cultures.TryGetValue(cultureName, out var value))
        {
            return value;
        }

        cultureName = (await CultureService.GetStorageCultureAsync(GlobalState.Value.AvailableCultures)).TwoLetterISOLanguageName;
        return cultureName == "de" ? 1031 : 1033;
    }

    private async Task<bool> LoadCanvasApp()
    {
        if (string.IsNullOrWhiteSpace(CanvasAppUrl))
        {
            return false;
        }

        // Polls up to eleven times with ten 50 ms pauses, about half a second, before logging and
        // giving up.
        var tries = 0;
        while (!await JSRuntime.InvokeAsync<bool>("areCanvasAppFilesLoaded"))
        {
            if (tries == 10)
            {
                Log.Error("Canvas App could not be loaded.");
                return false;
            }
            
            await Task.Delay(50);
            tries++;
        }

        // Without graphic JSON nothing is initialized and false is returned, so initialization is
        // tried again later.
        if (!string.IsNullOrWhiteSpace(GraphicJson))
        {
            // Falls back to the thread's current culture when the global state has no value.
            var rootFamilyLcid = await GetFamilyRootLanguageLcid(GlobalState.Value != null
                ? GlobalState.Value.CurrentCulture.LCID
                : CultureInfo.CurrentCulture.LCID);
            await JSRuntime.InvokeVoidAsync("initializeCanvasApp", Id, ScrollingEnabled, rootFamilyLcid);
            return true;
        }

        return false;
    }

    private async Task LoadConfigurationAsync()
    {
        // The URL from global state is preferred; the API is asked only when it is missing. A
        // failed response leaves CanvasAppUrl unchanged.
        if (string.IsNullOrEmpty(GlobalState.Value?.Configuration?.CanvasApp?.CanvasAppUrl))
        {
            var configuration = await NavigatorApi.GetConfiguration(CompanyId, TenantId).ConfigureAwait(false);

            if (configuration.IsSuccessStatusCode && configuration.Content != null)
            {
                CanvasAppUrl = configuration.Content.CanvasApp.CanvasAppUrl;
            }
        }
        else
        {
            CanvasAppUrl = GlobalState.Value?.Configuration?.CanvasApp?.CanvasAppUrl;
        }
    }

    private async Task LoadDataOfCanvasApp()
    {
        // Nothing is sent until the app is initialized and company, tenant and graphic are all
        // set.
        if (!_canvasAppInitialized || string.IsNullOrWhiteSpace(CompanyId) || string.IsNullOrWhiteSpace(GraphicJson) || string.IsNullOrWhiteSpace(TenantId))
        {
            return;
        }

        // Without a selection handler no data is sent, which leaves the canvas empty.
        if (!OnElementSelected.HasDelegate)
        {
            return;
        }

        // Operations are collected in order (graphic, disabled shapes, selection, KPIs,
        // counterparts) and sent in one interop call.
        var batchOperations = new List<CanvasAppOperation>();

        // The previous value starts null, so the first non-empty graphic always counts as changed.
        var isGraphicChanged = _previousGraphicJson != GraphicJson;
        if (isGraphicChanged)
        {
            _previousGraphicJson = GraphicJson;
            var load = new CanvasAppOperation("loadJson", GraphicJson);
            batchOperations.Add(load);

            // Disabled shapes are sent only together with a graphic reload.
            if (ShapesToDisable != null)
            {
                var disable = new CanvasAppOperation("disableEntities", ShapesToDisable);
                batchOperations.Add(disable);
            }
        }

        // Each new non-empty shape id is sent once; an empty SelectedShapeId sends nothing and
        // keeps the previous id.
        if (_previousSelectedShapeId != SelectedShapeId && !string.IsNullOrWhiteSpace(SelectedShapeId) && !string.IsNullOrWhiteSpace(GraphicJson))
        {
            _previousSelectedShapeId = SelectedShapeId;
            var select = new CanvasAppOperation("select", SelectedShapeId);
            batchOperations.Add(select);
        }

        var isLiveDataChanged = _previousLiveDataJson != LiveDataJson;
        // Live data is resent whenever the graphic reloads, even if unchanged, and is placed after
        // loadJson in the batch.
        if ((isGraphicChanged || isLiveDataChanged) && !string.IsNullOrWhiteSpace(LiveDataJson))
        {
            _previousLiveDataJson = LiveDataJson;
            var kpiData = new CanvasAppOperation("loadKpiJson", LiveDataJson);
            batchOperations.Add(kpiData);
        }

        // Changing live data to empty removes the KPIs, but only once a graphic has been loaded.
        if (isLiveDataChanged && string.IsNullOrWhiteSpace(LiveDataJson) && !string.IsNullOrWhiteSpace(_previousGraphicJson))
        {
            _previousLiveDataJson = LiveDataJson;
            var kpiData = new CanvasAppOperation("removeKpis", Array.Empty<object>());
            batchOperations.Add(kpiData);
        }

        // Counterparts are resent on a graphic reload or a content change; the incoming instance
        // itself is stored for the next comparison.
        if (NavigationItems != null && NavigationItems?.Counterparts != null)
        {
			var isNavigationChanged = AreNavigationItemsChanged(_previousNavigationItems, NavigationItems);
			if (isGraphicChanged || isNavigationChanged)
			{
				_previousNavigationItems = NavigationItems;

				var sourceDetails = new CanvasAppOperation("loadCounterparts", NavigationItems);
				batchOperations.Add(sourceDetails);
			}
        }

        if (batchOperations.Count > 0)
        {
            await JSRuntime.InvokeVoidAsync("performBatchOperations", batchOperations);
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The module script is added to the page head only once the URL is known; the div below is
        // always rendered as the canvas host.
        if (!string.IsNullOrEmpty(CanvasAppUrl))
        {
            __builder.OpenComponent<HeadContent>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(2, "script");
                __builder2.AddAttribute(3, "suppress-error", "BL9992");
                __builder2.AddAttribute(4, "type", "module");
                __builder2.AddAttribute(5, "crossorigin");
                __builder2.AddAttribute(6, "src", CanvasAppUrl);
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "id", Id);
        __builder.AddAttribute(9, "class", "sy-root");
        __builder.CloseElement();
    }
}
