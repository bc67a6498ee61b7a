/*
 * Shows one graphic element full-screen for the element id in the route. Each time parameters are
 * set, it stores the route tenant, then takes the element from the cached-elements selection or
 * fetches it and adds it to the cache. It then rebuilds the layout list and loads the sibling
 * elements of the element's parent container. Siblings must load after the element because they
 * are found through its ParentElement. The sibling list feeds the detail modal, and picking a
 * sibling there opens the editor view or the plain graphic view, depending on whether that sibling
 * has an editor SVG.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Serilog;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.EditorGraphicFeature.Components;

[Authorize]
[Layout(typeof(Evvitor.App.Navigator.UI.Shared.FullScreenLayout))]
[Route("/{CompanyId}/{TenantId}/editorgraphic/{ElementId:guid}")]
public partial class EditorGraphicPage
{
    /// <summary>
    /// Starts as an empty instance so the markup can render before loading, and is replaced on each
    /// parameter set.
    /// </summary>
    internal GraphicElement Element { get; set; } = new();
    /// <summary>
    /// Init-only, so it is cleared and refilled in place rather than reassigned.
    /// </summary>
    private List<LayoutType> AvailableLayouts { get; init; } = [];
    /// <summary>
    /// IsLoading is set to false on both paths out of LoadSiblingElements.
    /// </summary>
    private DetailsInformation DetailsInformation { get; set; } = new ();

    [Parameter]
    public string CompanyId { get; init; }

    [Parameter]
    public Guid ElementId { get; set; }

    [Parameter]
    public string TenantId { get; init; }
    [Inject]
    private IDetailsService DetailsService { get; init; }

    [Inject]
    private IStateSelection<GraphicState, ImmutableDictionary<Guid, GraphicElement>> ElementCache { get; init; }
    [Inject]
    private IGraphicService GraphicService { get; init; }

    protected override async Task OnInitializedAsync()
    {
        // Load element from cache to show markup until element is fully loaded
        ElementCache.Select(state => state.CachedElements);

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // The live data searches read the tenant from the store, so it follows the route as on the journal.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));

        // Awaited first because LoadSiblingElements reads the Element this call sets.
        await LoadEditorGraphicElement();
        await LoadSiblingElements();
    }

    private async Task LoadEditorGraphicElement()
    {
        // On an empty id the previous Element is kept, and sibling loading still runs against it.
        if (ElementId == Guid.Empty)
        {
            Log.Error("Could not load tasks because the current editor graphic element did not have an Id.");
            return;
        }

        // Get graphics from cache first to show markup until element is fully loaded
        var isElementCached = ElementCache.Value.TryGetValue(ElementId, out var element);

        if (isElementCached)
        {
            Element = element;
        }
        else
        {
            // A cache miss is fetched and then dispatched into the cache, so a later visit to the
            // same id is served from it.
            Element = await GraphicService.GetGraphicElement(ElementId, TenantId, CompanyId);
            Dispatcher.Dispatch(new AddGraphicElementToCacheAction(Element));
        }

        AvailableLayouts.Clear();
        if (Element?.CompressedLayoutsInfo?.LayoutTypes != null)
        {
            // Drops the "flow" layout and sorts the rest by name, descending. For example, flow,
            // grid and tree become tree then grid.
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo.LayoutTypes
                .Where(x => x.Name != "flow")
                .OrderByDescending(order => order.Name));
        }

        // Re-renders with the element and layouts before the sibling request is awaited.
        StateHasChanged();
    }

    private async Task LoadSiblingElements()
    {
        // With no parent container there is nothing to request, so only the loading flag is
        // cleared.
        if (string.IsNullOrWhiteSpace(Element?.ParentElement?.ContainerId))
        {
            DetailsInformation.IsLoading = false;
            return;
        }

        // A ContainerId that does not parse as a Guid is sent as Guid.Empty.
        var siblingElements = await DetailsService.GetSiblingDetailElements(
            Guid.TryParse(Element.ParentElement.ContainerId, out var containerId) ? containerId : Guid.Empty,
            CompanyId,
            TenantId);

        DetailsInformation.SiblingDetailElements = siblingElements
            .Select(x => x.ToDetailElement())
            .ToList();

        // Maps each sibling id to whether it has an editor SVG. A duplicate ElementId would make
        // ToDictionary throw.
        DetailsInformation.SvgGraphicEnabledSiblingElements = siblingElements
            .ToDictionary(x => x.ElementId, x => x.CompressedEditorSvgExists);

        DetailsInformation.IsLoading = false;
    }

    private void OpenDetailModal(Guid elementId)
    {
        Dispatcher.Dispatch(new OpenDetailModalAction(elementId, DetailsInformation.SiblingDetailElements,
            SetElementAction: element =>
            {
                // The lookup expects the chosen element to be one of the siblings passed to the
                // modal. Siblings without an editor SVG open in the plain graphic view.
                if (!DetailsInformation.SvgGraphicEnabledSiblingElements[element.ElementId])
                    NavigationService.NavigateToGraphic(element.ElementId);
                else
                    NavigationService.NavigateToEditorGraphic(element.ElementId);
            },
            DetailModalSettings: new DetailModalSettings(false, false, false)));
    }
}
