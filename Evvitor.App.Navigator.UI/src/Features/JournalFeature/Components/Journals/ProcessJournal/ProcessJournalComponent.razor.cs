/*
 * Shows the process journal for one element: its content elements, the tasks among them, a process
 * graphic, trainings, and outgoing and reverse relations. On first initialization it caches in
 * local storage, per user and element, whether the element has live data. Each parameter change
 * with a new VersionId clears the shown data and then loads each part in turn, re-rendering after
 * each step. Every async step records the version id before awaiting and drops its result if the
 * element has changed in the meantime, so a slow response cannot overwrite a newer element's data.
 */
using Blazored.LocalStorage;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ProcessJournal;

[Authorize]
public partial class ProcessJournalComponent : ComponentBase
{
    private readonly List<string> _supportedAreas =
    [
        "requirements",
        "knowledge",
        "customerstructure",
        "learning",
        "organization",
        "products",
        "projects",
        "processes",
        "risks",
        "strategy",
        "it",
        "standards",
        "tags",
        "glossaryItems"
    ];

    /// <summary>
    /// Static fields are initialized before instance fields, so the static set declared below is
    /// ready here. Union drops duplicates, so a type in both lists appears once.
    /// </summary>
    private readonly List<string> _supportedContentTypes = [.._supportedAvailableElementsTypes.Union(Constants.GetGraphicTypes())];
    private static readonly List<string> _supportedAvailableElementsTypes =
        [..Constants.GetContentTypes().Union(Constants.GetArchitectureTypes()).Union(Constants.GetCategoryTypes()).Union(Constants.GetDomainTypes())];
    /// <summary>
    /// Holds the VersionId of the element being shown. Each async step compares its captured value
    /// against this field to detect a newer element.
    /// </summary>
    private Guid _previousElementId;

    [Parameter] public string? CompanyId { get; init; }
    [Parameter] public UserDto? CurrentUser { get; set; }
    public string? GraphicJson { get; private set; }
    [Parameter] public JournalGraphicKind JournalGraphicKind { get; init; }
    [Parameter] public IProcessJournalElement Element { get; init; } = new JournalElement();
    [Inject] private OrchestrationGraphicHttpClientFactory Client { get; init; } = default!;
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private IFeatureService FeatureService { get; init; } = default!;
    [Inject] private IGraphicService GraphicService { get; init; } = default!;
    [Inject] public IJournalService JournalService { get; init; } = default!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private ILiveDataService LiveDataService { get; init; } = null!;
    [Inject] private ILocalStorageService LocalStorageService { get; init; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Parameter] public EventCallback<UiElement> OnOpenActionModal { get; init; }
    [Parameter] public string? TenantId { get; init; }

    private ImmutableList<JournalElement> ContentElements { get; set; } = [];
    private int InitialRelationsTotalCount { get; set; }
    private int InitialReverseRelationsTotalCount { get; set; }
    private ImmutableList<string> RelationNameFilter { get; set; } = [];
    private ImmutableList<JournalElement> Relations { get; set; } = [];
    private bool RelationsAreLoading { get; set; } = true;
    private RelationWidgetSearchArgs RelationsSearchArgs { get; set; } = new();
    private int RelationsTotalCount { get; set; }
    private ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> RelationsTypeFilter { get; set; } = [];
    private ImmutableList<string> ReverseRelationNameFilter { get; set; } = [];
    private ImmutableList<JournalElement> ReverseRelations { get; set; } = [];
    private RelationWidgetSearchArgs ReverseRelationsSearchArgs { get; set; } = new();
    private int ReverseRelationsTotalCount { get; set; }
    private ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> ReverseRelationsTypeFilter { get; set; } = [];
    private ImmutableList<JournalElement> Tasks { get; set; } = [];
    private ImmutableList<JournalElement> Trainings { get; set; } = [];

    protected override async Task OnInitializedAsync()
    {
        // The live data service is queried only when local storage has no entry for this user and
        // element. The cached flag is true when the count returned is above zero.
        if (!await LocalStorageUtils.ElementHasLiveDataKeyExists(LocalStorageService, CurrentUser.Id, Element.ElementId.ToString()))
        {
            var result = await LiveDataService.GetNumberOfElementsWithLiveData(Element.ElementId);
            await LocalStorageUtils.SetElementHasLiveData(LocalStorageService, CurrentUser.Id, Element.ElementId.ToString(), result > 0);
        }

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // On the first call the field is Guid.Empty, so any non-empty VersionId counts as new.
        // Parameter sets for the same version skip all loading.
        var isNewElement = Element.VersionId != _previousElementId; 
        _previousElementId = Element.VersionId;

        if (isNewElement)
        {
            var versionId = _previousElementId;
            // Clears the previous element's data and renders, so nothing from the old element is
            // shown while the new one loads.
            ContentElements = ImmutableList<JournalElement>.Empty;
            GraphicJson = null;
            Tasks = ImmutableList<JournalElement>.Empty;
            Relations = ImmutableList<JournalElement>.Empty;
            ReverseRelations = ImmutableList<JournalElement>.Empty;
            Trainings = ImmutableList<JournalElement>.Empty;
            await InvokeAsync(StateHasChanged);

            var contentElements = await JournalService.GetContentAsync(TenantId, CompanyId, Element, _supportedContentTypes);
            // If a newer element arrived while content was loading, this run stops and the newer
            // run fills the state.
            if (versionId != _previousElementId)
            {
                return;
            }
            ContentElements = contentElements;

            // Tasks are the content elements whose Type is a plain content type. Graphic,
            // architecture, category and domain elements are left out.
            Tasks = ContentElements.Where(t => Constants.GetContentTypes().Contains(t.Type)).ToImmutableList();
            await InvokeAsync(StateHasChanged);

            // LoadGraphicElement does its own stale check. The check after it also stops the rest
            // of the sequence.
            await LoadGraphicElement();
            await InvokeAsync(StateHasChanged);
            if (versionId != _previousElementId)
            {
                return;
            }
            
            // Asks the store to load attachments for each distinct related element referenced by
            // the loaded content.
            Dispatcher.Dispatch(new GetRelationsAttachmentsAction(GetUniqueContentRelationIds()));

            var trainings = await JournalService.GetTrainingsAsync(TenantId, CompanyId, Element, ContentElements);
            if (versionId != _previousElementId)
            {
                return;
            }
            Trainings = trainings;
            await InvokeAsync(StateHasChanged);

            // Both relation queries run with the search args currently held, and the version check
            // after them covers both calls.
            await OnRelationsSearchArgsChanged(RelationsSearchArgs);
            await OnReverseRelationsSearchArgsChanged(ReverseRelationsSearchArgs);
            if (versionId != _previousElementId)
            {
                return;
            }
            // These totals are recorded once per element load. Later search callbacks change only
            // the current totals, so these keep the first counts.
            InitialRelationsTotalCount = RelationsTotalCount;
            InitialReverseRelationsTotalCount = ReverseRelationsTotalCount;

            await InvokeAsync(StateHasChanged);
        }

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Flattens the aggregated relations of all content elements into container/version pairs. How
    /// duplicates collapse depends on IdentifiableElement's equality.
    /// </summary>
    private HashSet<IdentifiableElement> GetUniqueContentRelationIds()
    {
        return ContentElements
            .SelectMany(x => x.AggregatedRelations)
            .Select(x => new IdentifiableElement { ContainerId = x.ContainerId, VersionId = x.VersionId })
            .ToHashSet();
    }

    /// <summary>
    /// Picks the layout to show from the element's compressed layouts. GraphicJson is cleared
    /// when the element has no graphic, has no layouts, or the JSON does not parse.
    /// </summary>
    private async Task LoadGraphicElement()
    {
        // Cleared first, so an early return leaves no graphic from the previous element.
        GraphicJson = null;
        var versionId = _previousElementId;
        GraphicElement? graphicElement = await GraphicService.GetGraphicElement(Element.ElementId, TenantId, CompanyId);
        if (versionId != _previousElementId)
        {
            return;
        }

        if (graphicElement != null && !string.IsNullOrWhiteSpace(graphicElement.CompressedLayouts))
        {
            // The stored layouts are Brotli-compressed, and decompressing them yields a JSON array
            // of layouts.
            var decompressedGraphicTimeline = graphicElement.CompressedLayouts.DecompressBrotliString();

            var layouts = JsonConvert.DeserializeObject<List<ResultLayout>>(decompressedGraphicTimeline);
            if (layouts == null)
            {
                Log.Error("Could not Deserialize the string {result} to List<ResultLayout>.", decompressedGraphicTimeline);
                return;
            }

            // Layouts are picked by key in a fixed preference order. For example, if only
            // "flow_horizontal" and one other key exist, the flow layout wins. If none of the
            // three keys is present, the first layout is used, and an empty list yields null.
            var layout = layouts.Find(x => x.Key == "swimlane-roles_horizontal")
                         ?? layouts.Find(x => x.Key == "swimlane-apps_horizontal")
                         ?? layouts.Find(x => x.Key == "flow_horizontal")
                         ?? layouts.FirstOrDefault() ?? null;

            // This prefers the roles swimlane and otherwise falls back to the layout chosen above.
            var selectedOverlay = layouts.Find(x => x.Key == "swimlane-roles_horizontal")
                         ?? layout ?? null;

            if (selectedOverlay is not null)
            {
                // The layout's Value is read as a JSON token, and its raw string value becomes the
                // graphic JSON that is rendered.
                GraphicJson = (string?)((JValue)selectedOverlay.Value!).Value;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Called with new search args from the relations widget and once per element load. It stores
    /// the args, so later loads reuse them.
    /// </summary>
    private async Task OnRelationsSearchArgsChanged(RelationWidgetSearchArgs args)
    {
        RelationsAreLoading = true;
        RelationsSearchArgs = args;
        var versionId = _previousElementId;
        var result = await JournalService.GetRelationsAsync(TenantId, CompanyId, RelationsSearchArgs, Element, _supportedAreas);
        // A result for an element that has since been replaced is dropped, and the loading flag
        // stays set for the newer run to clear.
        if (versionId != _previousElementId)
        {
            return;
        }
        RelationsTotalCount = result.TotalCount;
        Relations = result.Elements;
        RelationsTypeFilter = result.Types;
        RelationNameFilter = result.RelationNames;
        RelationsAreLoading = false;
    }

    /// <summary>
    /// Mirrors the outgoing relation search for reverse relations and uses the same area list.
    /// </summary>
    private async Task OnReverseRelationsSearchArgsChanged(RelationWidgetSearchArgs args)
    {
        // Both relation searches share this single loading flag, so whichever query finishes last
        // leaves the flag in its final state.
        RelationsAreLoading = true;
        ReverseRelationsSearchArgs = args;
        var versionId = _previousElementId;
        var result = await JournalService.GetReverseRelationsAsync(TenantId, CompanyId, ReverseRelationsSearchArgs, Element, _supportedAreas);
        if (versionId != _previousElementId)
        {
            return;
        }
        ReverseRelationsTotalCount = result.TotalCount;
        ReverseRelations = result.Elements;
        ReverseRelationsTypeFilter = result.Types;
        ReverseRelationNameFilter = result.RelationNames;
        RelationsAreLoading = false;
    }
}
