/*
 * Page that loads a process journey element and shows its content, its view configuration, the
 * relation elements linked to that content, and its sibling elements for the detail modal. On each
 * parameter set it stores the tenant in the Fluxor store, then runs three loaders one after
 * another. LoadElement must run first, because LoadContent reads Element.Type to pick the view and
 * LoadSiblingElements reads Element.ContainerId. Each loader calls StateHasChanged, so the page
 * fills in step by step instead of waiting for every query. The navigation and modal handlers
 * either forward to NavigationService or dispatch OpenDetailModalAction.
 */
#nullable disable
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Abstractions.Skills.ViewManager;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ProcessJourney.Components;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ViewConfiguration.Models;
using System.Globalization;
using ProcessJourneyContentElement = Evvitor.Base.Components.ViewConfiguration.Models.ProcessJourneyContentElement;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;

[Authorize]
[Route("/{CompanyId}/{TenantId}/processJourney/{ElementId:guid}")]
[Layout(typeof(FullScreenLayout))]
public partial class JourneyComponent : ComponentBase
{
    // Renders the complete journey page
    #region Parameters

    [Parameter] public string CompanyId { get; init; }
    [Parameter] public Guid ElementId { get; init; }
    [Inject] public IJourneyService JourneyService { get; init; }
    [Parameter] public bool RenderAsComponent { get; set; }
    [Parameter] public string TenantId { get; init; }
    [Parameter] public int NumberOfGroups { get; set; } = -1;

    #endregion

    // Data
    #region Data

    private DetailsInformation DetailsInformation { get; set; } = new DetailsInformation();
    /// <summary>
    /// Starts as an empty instance rather than null, so the markup can read its members before
    /// LoadElement replaces it.
    /// </summary>
    private ProcessJourneyParentElement Element { get; set; } = new ProcessJourneyParentElement();
    private List<ProcessJourneyElementDictionary> Elements { get; set; } = [];
    /// <summary>
    /// Keyed by VersionId, or by ContainerId when VersionId is Guid.Empty; rebuilt at the end of
    /// LoadContent.
    /// </summary>
    private Dictionary<Guid, ProcessJourneyRelationElement> AggregatedRelationsWithAttachments { get; set; } = [];
    /// <summary>
    /// Init-only, but the list itself is cleared and refilled in place by LoadElement.
    /// </summary>
    private List<LayoutType> AvailableLayouts { get; init; } = [];

    #endregion

    // Service DI

    [Inject] private IAsyncElementSearch AsyncElementSearch { get; init; }
    [Inject] private IDateService DateService { get; set; }
    [Inject] private IDetailsService DetailsService { get; init; }
    [Inject] private IElementDictionarySearch ElementDictionarySearch { get; init; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IViewManager ViewManager { get; init; }
    /// <summary>
    /// Keyed service that LoadContent queries only when the primary ViewManager returns null.
    /// </summary>
    [Inject(Key = "ViewManagerFallback")] private IViewManager ViewManagerFallback { get; init; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    private IViewConfiguration ViewConfiguration { get; set; }

    // Initialization
    protected override async Task OnParametersSetAsync()
    {
        // The loaders are awaited in sequence rather than in parallel because the later two depend
        // on the Element set by LoadElement.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));
        await LoadElement();
        await LoadContent();
        await LoadSiblingElements();
    }

    // Load journey elements and relations
    private async Task LoadContent()
    {
        // A TenantId that is not a GUID returns early, so Elements, ViewConfiguration and the
        // relations keep their previous values; LoadSiblingElements still runs afterwards.
        if (!Guid.TryParse(TenantId, out var tenantId))
        {
            return;
        }

        // Searches with query "*" for elements contained in ElementId, limited to the content
        // types from Constants.
        var elements =
            await ElementDictionarySearch
                .SearchContainedWithSelectAsync<ProcessJourneyElementDictionary, ProcessJourneyContentElement>(
                    CompanyId,
                    tenantId,
                    CultureInfo.CurrentCulture,
                    "*",
                    ElementId.ToString(),
                    Evvitor.App.Navigator.UI.Utils.Constants.GetContentTypes());

        foreach (var element in elements)
        {
            // Reuses whatever casing the dictionary already has for the ImageUrl key, falling back
            // to "ImageUrl"; if the key is stored as "imageUrl", that entry is overwritten instead
            // of a second entry being added.
            var imageUrlKey = element.Keys.FirstOrDefault(key => key.Equals("ImageUrl", StringComparison.OrdinalIgnoreCase), "ImageUrl") ;
            // Replaces each image URL with a cache URL for a fixed 320 by 200 size.
            element[imageUrlKey] = ElementUtils.GetImageCacheUrl(NavigationService.BaseUri, element.ImageUrl, CompanyId, TenantId, 320, 200);
        }

        Elements = elements.ToList();

        // Depends on Element.Type, which LoadElement must already have set.
        ViewConfiguration = await ViewManager.GetView(
            CompanyId,
            tenantId,
            ViewKey.Default,
            Element.Type,
            CultureInfo.CurrentCulture.LCID,
            preferCustomView: true);

        if (ViewConfiguration == null)
        {
            ViewConfiguration = await ViewManagerFallback.GetView(
                CompanyId,
                tenantId,
                ViewKey.Default,
                Element.Type,
                CultureInfo.CurrentCulture.LCID,
                preferCustomView: true);
        }

        // Renders the content and view before the slower relation lookup below.
        StateHasChanged();

        // Takes the ContainerId of every aggregated relation; values that do not parse become
        // Guid.Empty and are filtered out, and duplicates are removed.
        var contentRelationIds = Elements
            .SelectMany(x => x.AggregatedRelations)
            .Select(y => Guid.TryParse(y.ContainerId, out var relationId) ? relationId : Guid.Empty)
            .Where(x => x != Guid.Empty)
            .Distinct()
            .ToList();

        var contentRelations = new List<ProcessJourneyRelationElement>();
        // Sends at most 1000 identifiers per request; for example, 2500 ids become three calls of
        // 1000, 1000 and 500.
        foreach (var chunk in contentRelationIds.Chunk(1000))
        {
            var relationElements = await AsyncElementSearch.SearchByIdentifiersAsync<ProcessJourneyRelationElement>(
                CompanyId,
                tenantId,
                CultureInfo.CurrentCulture,
                chunk);
            
            contentRelations.AddRange(relationElements);
        }

        // DistinctBy uses the same key as ToDictionary, so a repeated version or container id
        // keeps its first element instead of making ToDictionary throw on a duplicate key.
        AggregatedRelationsWithAttachments = contentRelations
            .DistinctBy(key => key.VersionId != Guid.Empty ? key.VersionId : key.ContainerId)
            .ToDictionary(
                key => key.VersionId != Guid.Empty ? key.VersionId : key.ContainerId,
                val => val);

        StateHasChanged();
    }

    // Load current element
    private async Task LoadElement()
    {
        Element = await JourneyService.GetProcessJourneyParentElement(ElementId, TenantId, CompanyId);
        // Cleared before refilling so repeated parameter sets do not pile up layouts.
        AvailableLayouts.Clear();
        if (Element.CompressedLayoutsInfo != null && Element.CompressedLayoutsInfo.LayoutTypes != null)
        {
            // Drops the layout named "flow" and orders the rest by name, descending.
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo.LayoutTypes
                .Where(x => x.Name != "flow")
                .OrderByDescending(order => order.Name));

        }
        StateHasChanged();
    }
    
    // Load sibling elements
    private async Task LoadSiblingElements()
    {
        // An element without a container has no siblings, but the loading flag is still cleared so
        // the page does not stay in its loading state.
        if (Element.ContainerId == Guid.Empty)
        {
            DetailsInformation.IsLoading = false;
            return;
        }

        var detailsInformation = await DetailsService
            .GetSiblingDetailElements(Element.ContainerId, CompanyId, TenantId);

        // Replaces the sibling list instead of appending, converting each result with
        // ToDetailElement.
        DetailsInformation.SiblingDetailElements = detailsInformation
            .Select(x => x.ToDetailElement())
            .ToList();
        DetailsInformation.IsLoading = false;

        // Update UI
        StateHasChanged();
    }

    // Handle navigation to another element
    private void OnNavigateToElement(Guid elementId)
    {
        // Guid.Empty is logged and ignored rather than navigated to.
        if (elementId == Guid.Empty)
        {
            Log.Error("Could not navigate to unknown element");
            return;
        }

        NavigationService.NavigateToJournal(elementId);
    }

    // Handle navigation to another url
    private void OnNavigateToUrl(string url)
    {
        // Null, empty or whitespace URLs are logged and ignored.
        if (string.IsNullOrWhiteSpace(url))
        {
            Log.Error("Could not navigate to unknown URL");
            return;
        }

        NavigationService.NavigateToExternal(url, true);
    }

    // Handle opening details modal
    private void OnOpenDetailsModal(DetailModalCallbackArgs args)
    {
        var selectedElementId = args.SelectedElementId;
        // An empty selected id is logged and no modal is opened; otherwise the modal gets the
        // selected id plus the callback's available elements converted to detail elements.
        if (selectedElementId == Guid.Empty)
        {
            Log.Error("Could not open details modal for unknown element");
            return;
        }
        
        // Just dispatch the action to open the modal.
        Dispatcher.Dispatch(new OpenDetailModalAction(
            selectedElementId, 
            args.AvailableElements.ConvertAll(x => x.ToDetailElement())));
    }
    
    // Handle opening parent details modal
    private void OpenParentDetailModal(Guid elementId)
    {
        // Just dispatch the action to open the modal.
        Dispatcher.Dispatch(new OpenDetailModalAction(
            elementId, 
            DetailsInformation.SiblingDetailElements,
            SetElementAction: element => NavigationService.NavigateToProcessJourney(element.ElementId, keepDetailModalOpen: true),
            DetailModalSettings: new DetailModalSettings(BackdropEnabled: false, DialogCentered: false, FullscreenOptimized: false)));
    }
}
