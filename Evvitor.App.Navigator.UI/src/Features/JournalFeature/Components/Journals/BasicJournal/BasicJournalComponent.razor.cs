/*
 * Renders a journal view for one element: its profile, its child objects, its trainings and a
 * widget showing outgoing relations ("resources") and incoming ones ("occurs in"). When the
 * element's VersionId changes, OnParametersSetAsync clears the old lists and then, in order, loads
 * children, dispatches a Fluxor action for the children's relation attachments, loads trainings
 * and runs both relation searches, re-rendering after each step. _previousElementId is shared
 * state: every async step keeps a copy of it and drops its result if a newer element arrived in
 * the meantime. The relations widget calls back into the two search handlers when its filters
 * change, and they use the same guard.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.RelationsWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.TrainingsWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.BasicJournal;

[Authorize]
public class BasicJournalComponent : ComponentBase
{
    /// <summary>
    /// Version id of the element whose data was last requested. It is compared with
    /// Element.VersionId to detect a new element, and with copies taken before each await to
    /// discard stale results.
    /// </summary>
    private Guid _previousElementId;

    /// <summary>
    /// Passed unchanged as the area list to both GetRelationsAsync and GetReverseRelationsAsync on
    /// every search.
    /// </summary>
    private readonly List<string> SupportedAreas =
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


    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Parameter]
    public string CompanyId { get; init; } = null!;

    [Parameter]
    public UserDto CurrentUser { get; set; } = null!;
    /// <summary>
    /// Not cleared when the element changes, so the previous children stay visible until the new
    /// ones arrive.
    /// </summary>
    private ImmutableList<JournalElement> ChildElements { get; set; } = ImmutableList<JournalElement>.Empty;
    [Parameter]
    public IBasicJournalElement Element { get; init; } = new JournalElement();

    /// <summary>
    /// Captured once per element, right after the first relation search, and not touched by later
    /// filtered searches, unlike RelationsTotalCount.
    /// </summary>
    private int InitialRelationsTotalCount { get; set; }

    private int InitialReverseRelationsTotalCount { get; set; }

    [Inject]
    public IJournalService JournalService { get; init; } = null!;

    [Parameter]
    public EventCallback<UiElement> OnOpenActionModal { get; init; }


    private ImmutableList<string> RelationNameFilter { get; set; } = ImmutableList<string>.Empty;

    /// <summary>
    /// Shared by both relation searches. Each search sets it to true on entry and to false on
    /// success, so during the initial sequential pair it ends false once the reverse search
    /// completes.
    /// </summary>
    private bool RelationsAreLoading { get; set; } = true;

    private ImmutableList<JournalElement> Relations { get; set; } = ImmutableList<JournalElement>.Empty;

    /// <summary>
    /// Not reset on element change, so the first searches for a new element reuse the last filter
    /// args.
    /// </summary>
    private RelationWidgetSearchArgs RelationsSearchArgs { get; set; } = new();

    private int RelationsTotalCount { get; set; }

    private ImmutableList<Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models.EvvitorSearchFacetValue<Evvitor.App.Navigator.Models.AggregatedFacetInfo>> RelationsTypeFilter { get; set; } = ImmutableList<Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models.EvvitorSearchFacetValue<Evvitor.App.Navigator.Models.AggregatedFacetInfo>>.Empty;

    private ImmutableList<string> ReverseRelationNameFilter { get; set; } = ImmutableList<string>.Empty;

    private ImmutableList<JournalElement> ReverseRelations { get; set; } = ImmutableList<JournalElement>.Empty;

    private RelationWidgetSearchArgs ReverseRelationsSearchArgs { get; set; } = new();

    private int ReverseRelationsTotalCount { get; set; }

    private ImmutableList<Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models.EvvitorSearchFacetValue<Evvitor.App.Navigator.Models.AggregatedFacetInfo>> ReverseRelationsTypeFilter { get; set; } = ImmutableList<Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models.EvvitorSearchFacetValue<Evvitor.App.Navigator.Models.AggregatedFacetInfo>>.Empty;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    [Parameter]
    public string TenantId { get; init; } = null!;

    private ImmutableList<JournalElement> Trainings { get; set; } = ImmutableList<JournalElement>.Empty;

    protected override async Task OnParametersSetAsync()
    {
        if (Element.VersionId != _previousElementId)
        {
            _previousElementId = Element.VersionId;
            var versionId = _previousElementId;

            // Cleared before any await, so the previous element's relations and trainings are not
            // rendered under the new element.
            Relations = ImmutableList<JournalElement>.Empty;
            ReverseRelations = ImmutableList<JournalElement>.Empty;
            Trainings = ImmutableList<JournalElement>.Empty;

            await InvokeAsync(StateHasChanged);

            var childElements = await JournalService.GetChildElementsAsync(TenantId, CompanyId, Element);
            // If a newer element arrived during the await, that call now owns _previousElementId.
            // For example, if element A is loading and B is set, _previousElementId becomes B, A's
            // copy no longer matches, and A stops without overwriting B's data.
            if (versionId != _previousElementId)
            {
                return;
            }
            ChildElements = childElements;

            await InvokeAsync(StateHasChanged);

            // Fires only after ChildElements is assigned, because the ids are read from the new
            // children.
            Dispatcher.Dispatch(new GetRelationsAttachmentsAction(GetUniqueChildElementRelationIds()));

            var trainings = await JournalService.GetTrainingsAsync(TenantId, CompanyId, Element, null);
            if (versionId != _previousElementId)
            {
                return;
            }
            Trainings = trainings;

            await InvokeAsync(StateHasChanged);

            // The two searches run one after the other. Each handler returns silently when stale,
            // so the guard below is checked again before the initial counts are captured.
            await OnRelationsSearchArgsChanged(RelationsSearchArgs);
            await OnReverseRelationsSearchArgsChanged(ReverseRelationsSearchArgs);
            if (versionId != _previousElementId)
            {
                return;
            }

            // Snapshot taken with whatever search args were current, which are not necessarily
            // empty filters.
            InitialRelationsTotalCount = RelationsTotalCount;
            InitialReverseRelationsTotalCount = ReverseRelationsTotalCount;

            await InvokeAsync(StateHasChanged);

        }
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Flattens every child's AggregatedRelations into container/version pairs. Whether duplicates
    /// collapse depends on how IdentifiableElement defines equality.
    /// </summary>
    private HashSet<IdentifiableElement> GetUniqueChildElementRelationIds()
    {
        return ChildElements.SelectMany(x => x.AggregatedRelations)
            .Select(x => new IdentifiableElement
            {
                ContainerId = x.ContainerId,
                VersionId = x.VersionId
            })
            .ToHashSet();
    }

    /// <summary>
    /// Called once from OnParametersSetAsync and again whenever the widget's resource filters
    /// change. It does not call StateHasChanged itself: the widget path relies on the EventCallback
    /// re-rendering this component, and the initial path renders afterward.
    /// </summary>
    private async Task OnRelationsSearchArgsChanged(RelationWidgetSearchArgs args)
    {
        RelationsAreLoading = true;
        RelationsSearchArgs = args;
        var versionId = _previousElementId;
        var result = await JournalService.GetRelationsAsync(TenantId, CompanyId, RelationsSearchArgs, Element, SupportedAreas);
        // On a stale result, nothing is assigned and RelationsAreLoading stays true until a later
        // search completes.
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

    private async Task OnReverseRelationsSearchArgsChanged(RelationWidgetSearchArgs args)
    {
        // Sets the same loading flag as the forward search, so either search in progress marks
        // relations as loading.
        RelationsAreLoading = true;

        ReverseRelationsSearchArgs = args;
        var versionId = _previousElementId;
        var result = await JournalService.GetReverseRelationsAsync(TenantId, CompanyId, ReverseRelationsSearchArgs, Element, SupportedAreas);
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

    /// <summary>
    /// Hand-written render tree. Sequence numbers must stay constant and unique per call site for
    /// Blazor's diffing, so a new parameter needs an unused number rather than renumbering the
    /// existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ProfileComponent>(0);
        builder.AddComponentParameter(1, "Element", Element);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n");

        builder.OpenComponent<DetailsWidgetComponent>(3);
        builder.AddComponentParameter(4, "Elements", ChildElements);
        builder.AddComponentParameter(5, "ParentId", Element.ElementId);
        builder.AddComponentParameter(6, "ElementTypeName", Element.ConsolidatedTypeName);
        builder.AddComponentParameter(7, "RootJournalName", Element.Name);
        builder.AddComponentParameter(8, "FilterPlaceholder", Localizer["Journal_Objects_Search"].Value);
        builder.AddComponentParameter(9, "ObjectListTitle", Localizer["Journal_Details_ChildObjects"].Value);
        builder.AddComponentParameter(10, "IsDiagramType", false);
        // Wraps the parent's callback with this component as receiver, so this component also
        // re-renders after the modal action completes.
        builder.AddComponentParameter(11, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OnOpenActionModal));
        builder.AddComponentParameter(12, "CurrentUser", CurrentUser);
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n");

        builder.OpenComponent<TrainingsComponent>(14);
        builder.AddComponentParameter(15, "RootJournalName", Element.Name);
        builder.AddComponentParameter(16, "Trainings", Trainings);
        builder.CloseComponent();
        builder.AddMarkupContent(17, "\r\n");

        builder.OpenComponent<RelationsComponent>(18);
        // The cast only changes the static type; the same list instance is passed.
        builder.AddComponentParameter(19, "Resources", (IEnumerable<IHasFullInformation>)Relations);
        builder.AddComponentParameter(20, "ResourcesTotalCount", RelationsTotalCount);
        // Lets the widget see the unfiltered-at-load count next to ResourcesTotalCount, which
        // changes with each search.
        builder.AddComponentParameter(21, "InitialResourcesTotalCount", InitialRelationsTotalCount);
        builder.AddComponentParameter(22, "ResourcesTypeFacets", RelationsTypeFilter);
        builder.AddComponentParameter(23, "ResourceRelationNames", RelationNameFilter);
        builder.AddComponentParameter(24, "OccursIn", (IEnumerable<IHasFullInformation>)ReverseRelations);
        builder.AddComponentParameter(25, "OccursInTotalCount", ReverseRelationsTotalCount);
        builder.AddComponentParameter(26, "InitialOccursInTotalCount", InitialReverseRelationsTotalCount);
        builder.AddComponentParameter(27, "OccursInTypeFacets", ReverseRelationsTypeFilter);
        builder.AddComponentParameter(28, "OccursInRelationNames", ReverseRelationNameFilter);
        builder.AddComponentParameter(29, "Element", Element);
        // Filter changes in the widget re-run the forward search through this handler and update
        // the fields above on the next render.
        builder.AddComponentParameter(30, "OnResourcesSearchArgsChanged", EventCallback.Factory.Create<RelationWidgetSearchArgs>(this, OnRelationsSearchArgsChanged));
        builder.AddComponentParameter(31, "OnOccursInSearchArgsChanged", EventCallback.Factory.Create<RelationWidgetSearchArgs>(this, OnReverseRelationsSearchArgsChanged));
        builder.AddComponentParameter(32, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OnOpenActionModal));
        builder.CloseComponent();
    }
}
