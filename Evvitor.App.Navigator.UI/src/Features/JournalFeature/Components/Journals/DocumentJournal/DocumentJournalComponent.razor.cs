/*
 * Shows one document element in the journal: it keeps a map of its chapters to drive a table of
 * contents and loads the element's relations and reverse relations through the journal service.
 * OnInitialized builds the chapter map and links subchapters to their parents.
 * IntersectionChangeHandler then walks those links to expand only the path to the chapter on
 * screen. OnParametersSetAsync reruns the chapter build and both relation loads when the element's
 * VersionId changes. Each load captures _previousElementId before awaiting and drops its result if
 * the element changed meanwhile.
 */
using System.Collections.Immutable;
using Fluxor;
using Ljbc1994.Blazor.IntersectionObserver;
using Ljbc1994.Blazor.IntersectionObserver.API;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;

[Authorize]
public partial class DocumentJournalComponent : ComponentBase
{
    [Parameter] public string CompanyId { get; init; }
    [Parameter] public IDocumentJournalElement Element { get; init; }
    [Inject] public IJournalService JournalService { get; init; }
    [Parameter] public EventCallback<UiElement> OnOpenActionModal { get; init; }
    [Parameter] public string TenantId { get; init; }

    /// <summary>
    /// Passed unchanged to both relation queries on every load.
    /// </summary>
    private readonly List<string> _supportedAreas = new()
    {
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
    };

    /// <summary>
    /// Keyed by chapter VersionId, so parent lookups in IntersectionChangeHandler are direct.
    /// </summary>
    private Dictionary<Guid, DocumentChapter> _chapters = new();
    /// <summary>
    /// Starts as Guid.Empty, so the first parameter set counts as a change unless the element's
    /// VersionId is itself Guid.Empty.
    /// </summary>
    private Guid _previousElementId;
    /// <summary>
    /// A root margin of -50% on every side shrinks the viewport to its centre line, and a threshold
    /// of 0 then reports a chapter as intersecting while it covers the middle of the screen.
    /// </summary>
    private IntersectionObserverOptions IntersectionObserverOptions { get; } = new()
    {
        Threshold = new List<double> { 0 },
        RootMargin = "-50%"
    };

    /// <summary>
    /// Aggregated viewer links minus those also in ViewerLinks. It is null when Element does not
    /// implement IHasLinks.
    /// </summary>
    private ImmutableList<Link> AggregatedLinks =>
        (Element as IHasLinks)?.AggregatedViewerLinks.Where(x => !NonAggregatedLinks.Contains(x)).ToImmutableList();

    private int InitialRelationsTotalCount { get; set; }
    private int InitialReverseRelationsTotalCount { get; set; }
    private ImmutableList<string> RelationNameFilter { get; set; } = ImmutableList<string>.Empty;
    private ImmutableList<JournalElement> Relations { get; set; } = ImmutableList<JournalElement>.Empty;
    private bool RelationsAreLoading { get; set; } = true;
    private RelationWidgetSearchArgs RelationsSearchArgs { get; set; } = new();
    private ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> RelationsTypeFilter { get; set; } =
        ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>>.Empty;

    private ImmutableList<Link> NonAggregatedLinks => (Element as IHasLinks)?.ViewerLinks.ToImmutableList();
    private int RelationsTotalCount { get; set; }
    private int ReverseRelationsTotalCount { get; set; }
    private ImmutableList<string> ReverseRelationNameFilter { get; set; } = ImmutableList<string>.Empty;
    private ImmutableList<JournalElement> ReverseRelations { get; set; } = ImmutableList<JournalElement>.Empty;
    private RelationWidgetSearchArgs ReverseRelationsSearchArgs { get; set; } = new();
    private ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> ReverseRelationsTypeFilter { get; set; } =
        ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>>.Empty;
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    protected override void OnInitialized()
    {
        // ToDictionary throws if two flattened chapters share a VersionId.
        _chapters = ElementUtils.GetFlattenedChapters(Element.Chapters)
            .ToDictionary(x => x.Item2.VersionId, x => x.Item2);

        // Only subchapters get a ParentId here; top-level chapters keep theirs, and the ancestor
        // walk stops when it reaches Guid.Empty.
        foreach (var chapter in _chapters.Values)
        foreach (var subChapter in chapter.Chapters)
            subChapter.ParentId = chapter.VersionId;
    }

    protected override async Task OnParametersSetAsync()
    {
        // Reload the data of the relation and reverse relation widget if element changes
        var elementHasChanged = Element.VersionId != _previousElementId;
        _previousElementId = Element.VersionId;
        if (elementHasChanged)
        {
            // Captured before the awaits so that a newer element arriving during the loads can be
            // detected.
            var versionId = _previousElementId;
            Relations = ImmutableList<JournalElement>.Empty;
            ReverseRelations = ImmutableList<JournalElement>.Empty;

            // Rebuild the chapter map and parent links for the new element.
            OnInitialized();

            // Renders the emptied lists before the slower relation queries run.
            await InvokeAsync(StateHasChanged);
            await OnRelationsSearchArgsChanged(RelationsSearchArgs);
            await OnReverseRelationsSearchArgsChanged(ReverseRelationsSearchArgs);
            // If the element changed while loading, the newer call handles the counts, so these
            // totals are left alone.
            if (versionId != _previousElementId)
            {
                return;
            }

            // Records the totals of the first load after an element change; later calls to the
            // search handlers update only the current totals.
            InitialRelationsTotalCount = RelationsTotalCount;
            InitialReverseRelationsTotalCount = ReverseRelationsTotalCount;

            await InvokeAsync(StateHasChanged);
        }

        await base.OnParametersSetAsync();
    }

    private void IntersectionChangeHandler(IntersectionObserverEntry entry, DocumentChapter chapter)
    {
        chapter.IsVisible = entry.IsIntersecting;
        if (entry.IsIntersecting)
        {
            // Expand chapter in ToC
            chapter.IsExpandedInTableOfContents = true;

            // Collapse chapters that are not on the path to the visible chapter
            var chaptersToExpand = new HashSet<DocumentChapter> { chapter };
            // Example: if C is visible and lies under B, which lies under A, then A, B and C stay
            // expanded and every other chapter collapses.
            var currentParentId = chapter.ParentId;
            while (currentParentId != Guid.Empty)
            {
                // This relies on every non-empty ParentId being a key in _chapters, which
                // OnInitialized sets up.
                var parent = _chapters[currentParentId];
                parent.IsExpandedInTableOfContents = true;
                chaptersToExpand.Add(parent);
                currentParentId = parent.ParentId;
            }

            // Except compares chapters with their default equality.
            foreach (var c in _chapters.Values.Except(chaptersToExpand)) c.IsExpandedInTableOfContents = false;
        }
    }

    private async Task OnRelationsSearchArgsChanged(RelationWidgetSearchArgs args)
    {
        RelationsAreLoading = true;
        RelationsSearchArgs = args;
        // Compared after the await so that a result for a replaced element is discarded and leaves
        // the loading flag untouched.
        var versionId = _previousElementId;
        var relationsResult =
            await JournalService.GetRelationsAsync(TenantId, CompanyId, RelationsSearchArgs, Element,
                _supportedAreas);
        if (versionId != _previousElementId)
        {
            return;
        }
        RelationsTotalCount = relationsResult.TotalCount;
        Relations = relationsResult.Elements;
        RelationsTypeFilter = relationsResult.Types;
        RelationNameFilter = relationsResult.RelationNames;
        RelationsAreLoading = false;
    }

    private async Task OnReverseRelationsSearchArgsChanged(RelationWidgetSearchArgs args)
    {
        RelationsAreLoading = true;
        ReverseRelationsSearchArgs = args;
        // Same stale-result guard as in OnRelationsSearchArgsChanged.
        var versionId = _previousElementId;
        var reverseRelationsResult =
            await JournalService.GetReverseRelationsAsync(TenantId, CompanyId, ReverseRelationsSearchArgs,
                Element, _supportedAreas);
        if (versionId != _previousElementId)
        {
            return;
        }
        ReverseRelationsTotalCount = reverseRelationsResult.TotalCount;
        ReverseRelations = reverseRelationsResult.Elements;
        ReverseRelationsTypeFilter = reverseRelationsResult.Types;
        ReverseRelationNameFilter = reverseRelationsResult.RelationNames;
        RelationsAreLoading = false;
    }
}
