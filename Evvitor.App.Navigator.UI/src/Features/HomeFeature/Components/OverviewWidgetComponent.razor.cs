/*
 * Renders a dashboard widget that shows one tab per configured search area, each with up to seven
 * matching elements plus type facets, participant users and a total count. The parent owns the
 * DashboardSearchArgs: changes to sorting or configured areas are only passed up through
 * OnSearchArgsChanged, and the data is reloaded when new arguments come back in as a parameter.
 * LoadData queries each area in turn and stores results in per-area dictionaries keyed by area id,
 * which the display helpers then read. A version counter drops results from a load that a newer
 * load has replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Shared.Widgets;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[WidgetEditor(typeof(OverviewWidgetEditorComponent), "Widget_OverviewWidgetEditorComponent_EditorTitle", OperationMode.Default)]
[Authorize]
public partial class OverviewWidgetComponent : WidgetComponentBase<OverviewWidgetConfiguration>
{
    /// <summary>
    /// True from the start of a LoadData call until its last area has been stored. A replaced load
    /// never resets it, because the newer load does.
    /// </summary>
    private bool IsLoadingData { get; set; }

    [Parameter]
    public DashboardSearchArgs SearchArgs { get; init; } = new();

    [Parameter]
    public IEnumerable<AggregatedFacetInfo> AllFacets { get; init; } = Enumerable.Empty<AggregatedFacetInfo>();

    [Parameter]
    public EventCallback<UiElement> OnOpenActionModal { get; init; }


    [Parameter]
    public EventCallback<DashboardSearchArgs> OnSearchArgsChanged { get; init; }

    [Parameter]
    public EventCallback<(string areaId, DashboardSearchArgs searchArgs, ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> facets)> OnShowAll { get; init; }

    private string ActiveTabId { get; set; }

    /// <summary>
    /// Per-area results, keyed by area id and overwritten on each load. Areas dropped from the
    /// search args keep their old entries.
    /// </summary>
    private Dictionary<string, ImmutableList<UserRef>> AllUsers { get; set; } = new();

    private SortBy CurrentSortBy => SearchArgs.SortBy;

    private SortOrder CurrentSortOrder => SearchArgs.SortOrder;

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private ISearchApi SearchApi { get; init; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; }

    private TabSet TabSetRef { get; set; }

    private bool ShowLearnMoreModal { get; set; }

    private Dictionary<string, ElementCollection> Elements { get; init; } = new();

    private Dictionary<string, ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>>> Facets { get; set; } = new();

    private DashboardSearchArgs _previousSearchArgs { get; set; }

    /// <summary>
    /// Incremented by each LoadData call so that an older call can tell a newer one has started.
    /// </summary>
    private int _loadVersion;

    protected override void OnInitialized()
    {
        SubscribeToConfigurationChange(async () =>
        {
            // SequenceEqual depends on order, so the same areas in a different order still count
            // as a change. A null or empty configured list never replaces the current areas.
            if (Configuration?.Areas is not null && !Configuration!.Areas.SequenceEqual(SearchArgs.Areas) && Configuration.Areas.Length != 0)
            {
                // If the areas are not the same as the search args areas, update the search args areas
                var searchArgs = SearchArgs with { Areas = Configuration.Areas.ToList() };
                await OnSearchArgsChanged.InvokeAsync(searchArgs);
            }
        });

        base.OnInitialized();
    }

    private List<string> AreasOrdered()
    {
        // The configured order wins when it has entries. Otherwise the default constant order is
        // used.
        var areasOrder = Configuration?.AreasOrder.Length > 0 ? Configuration!.AreasOrder.ToList() : Constants.AREAS_ORDER;
        // Areas missing from the order list get IndexOf -1 and sort first. OrderBy is stable, so
        // such areas keep their configured order. This returns null when there is no
        // configuration.
        return Configuration?.Areas.OrderBy(area => areasOrder.IndexOf(area)).ToList();
    }

    protected override async Task OnParametersSetAsync()
    {

        // On the first call _previousSearchArgs is null, so any valid args trigger a load. Later
        // calls reload only when the args object compares unequal under its != operator.
        var areasHaveChanged = this._previousSearchArgs != SearchArgs;
        this._previousSearchArgs = SearchArgs;

        if (areasHaveChanged && SearchArgs.IsValid())
        {
            await LoadData(SearchArgs);
        }

        await base.OnParametersSetAsync();
    }

    private void CloseLearnMoreModal()
    {
        ShowLearnMoreModal = false;
    }

    private async Task SortingChanged(SortBy sortBy, SortOrder sortOrder)
    {
        // The args are not changed here. The new copy goes to the parent, which decides whether to
        // pass it back.
        var searchArgs = SearchArgs with { SortBy = sortBy, SortOrder = sortOrder };
        await OnSearchArgsChanged.InvokeAsync(searchArgs);
    }

    private bool CheckIsEnabled()
    {
        // A widget with no configuration counts as disabled.
        if (Configuration == null)
        {
            return false;
        }

        return Configuration.IsEnabled;
    }

    private void ShowLearnMoreModalHandler()
    {
        ShowLearnMoreModal = true;
    }

    private string GetAreaName(string area)
    {
        if (area is null) return string.Empty;

        // The display name comes from the facet whose id matches case-insensitively. If no facet
        // matches, the raw area id is used.
        var areaLongName = AllFacets?.FirstOrDefault(x => x.FacetId.Equals(area, StringComparison.OrdinalIgnoreCase))
            ?.Name ?? area;

        // An area with no loaded results shows 0. For example, a facet named "Docs" with 12
        // results gives "Docs (12)".
        var areaCount = Elements?.TryGetValue(area, out var areaElements) ?? false
            ? areaElements.TotalCount
            : 0;

        return $"{areaLongName} ({areaCount})";
    }

    private async Task LoadData(DashboardSearchArgs searchArgs)
    {
        if (!searchArgs.IsValid()) return;

        // Capture this load's number. Any later LoadData call raises _loadVersion and makes this
        // load stale.
        var loadVersion = ++_loadVersion;
        IsLoadingData = true;
        // Re-render so the loading state shows before the first request is awaited.
        StateHasChanged();

        var userLanguageId = CultureInfo.CurrentCulture.LCID;

        // Areas are queried one after another, not in parallel. Each area is stored as soon as its
        // response arrives, so tabs fill in gradually.
        foreach (string area in searchArgs.Areas)
        {
            {

                // Only the first page of seven items is requested, with facets limited to the
                // current area. Type-of-information filters apply only if some are set for this
                // area.
                var options = SearchUtils.CreateEvvitorSearchOptions(
                    storageId: searchArgs.TenantId,
                    companyId: searchArgs.CompanyId,
                    lcid: userLanguageId,
                    pageSize: 7,
                    pageIndex: 1,
                    sortBy: searchArgs.SortBy,
                    enableFacets: true,
                    facetId: area,
                    facets: null,
                    useScopeFilters: searchArgs.EnableScopeFilters,
                    scopeFilters: searchArgs.ScopeFilters,
                    validFromLower: searchArgs.ValidFrom.LowerBound,
                    validFromUpper: searchArgs.ValidFrom.UpperBound,
                    typeOfInformationFilters: searchArgs.InfoTypeFilterValues.TryGetValue(area, out var i) ? i : null,
                    organizations: null,
                    responsibles: searchArgs.Assignees.Responsibles,
                    authors: searchArgs.Assignees.Authors,
                    selectedStates: null,
                    searchTerm: searchArgs.SearchTerm,
                    searchForPeople: true,
                    searchInDescriptions: true,
                    searchInContent: true,
                    useNameMatching: false,
                    isCurrentVersion: true,
                    sortOrder: searchArgs.SortOrder
                );

                var response = await SearchApi.GetOverviewWidgetSearchResultAsync(
                    options
                );

                // A newer load has started. Stop without touching shared state so that load owns
                // the results and the loading flag.
                if (loadVersion != _loadVersion) return;

                var elements = response.Content != null
                    ? new ElementCollection(response.Content.Values.ToUiElements(), response.Content.TotalCount)
                    : new ElementCollection();

                // Facet counts that are missing become 0.
                var facets = response.Content != null
                    ? response.Content.Facets.ConsolidatedTypeFacet.ToAggregatedFacetInfos(includeCounts: true)
                        .ConvertAll(x => new EvvitorSearchFacetValue<AggregatedFacetInfo>(x, x.Count ?? 0))
                    : new List<EvvitorSearchFacetValue<AggregatedFacetInfo>>();

                // Users also require a success status code, while elements and facets only need
                // non-null content.
                List<UserRef> users = response.IsSuccessStatusCode && response.Content != null
                    ? response.Content.Facets.ParticipantsFacet.ToUsers()
                    : new List<UserRef>();

                AllUsers[area] = users.ToImmutableList();
                Facets[area] = facets.ToImmutableList();
                Elements[area] = elements;
            }
        }

        IsLoadingData = false;
        StateHasChanged();
    }

    private void OnActiveTabChangedHandler(string tabId)
    {
        ActiveTabId = tabId;
    }

    /// <summary>
    /// An area with no loaded entry yields an empty sequence rather than failing.
    /// </summary>
    private IEnumerable<UiElement> TryGetElements(string facetId) =>
        Elements.TryGetValue(facetId, out var elements)
            ? elements.Elements
            : Array.Empty<UiElement>();
}
