/*
 * Home-page widget that queries the search API for evaluation items and shows the matching
 * elements, type facets, participants, counts per state and a month-by-year date distribution.
 * When the parent passes new search arguments, OnParametersSetAsync runs the filtered query in
 * LoadData. The first time valid arguments arrive, it also runs an unfiltered baseline query in
 * LoadInitialCountValues. Sorting changes are not applied here: they are sent to the parent
 * through OnSearchArgsChanged, and the widget reloads only when the parent passes the updated
 * arguments back. "Show all" copies the current arguments into a full search, navigates to it and
 * dispatches Fluxor actions that start that search.
 */
using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Components;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Utils;

using static Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions.SearchResultExtensions;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[Authorize]
public partial class EvaluationWidgetComponent : WidgetComponentBase<EvaluationWidgetConfiguration>
{
    /// <summary>
    /// The default instance is built with a null argument, so it is expected to fail IsValid until
    /// the parent supplies real arguments; no query runs until then.
    /// </summary>
    [Parameter] public EvaluationWidgetSearchArgs SearchArgs { get; set; } = new(null!);

    /// <summary>
    /// Raised with a modified copy of SearchArgs, for example on a sort change.
    /// </summary>
    [Parameter] public EventCallback<EvaluationWidgetSearchArgs> OnSearchArgsChanged { get; init; }

    [Inject] private IDateService DateService { get; set; } = null!;

    [Inject] private INavigationService NavigationService { get; set; } = null!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// The only states whose counts are kept; any other state in the response facets is ignored,
    /// and a listed state that is missing is stored as 0.
    /// </summary>
    private readonly List<string> _supportedStates = new() { "inReview", "inEffect", "released" };

    private List<UserRef> AllUsers { get; set; } = new();

    private Dictionary<string, int> CurrentCountPerState { get; set; } = new();

    private List<UiElement> Elements { get; set; } = new();

    private List<EvvitorSearchFacetValue<AggregatedFacetInfo>> Facets { get; set; } = new();

    private ElementDistribution FilteredElementDistribution { get; set; } = new();

    private bool ElementsAreLoading { get; set; }

    private Dictionary<string, int> TotalCountPerState { get; set; } = new();

    private ElementDistribution TotalElementDistribution { get; set; } = new();

    private HashSet<TypeOfInformationFilterModel> TypesOfInformationFilter { get; set; } = new();

    /// <summary>
    /// Compared with the next SearchArgs using the type's own equality, so re-rendering with equal
    /// arguments does not trigger a reload.
    /// </summary>
    private EvaluationWidgetSearchArgs? _previousSearchArgs;

    /// <summary>
    /// Incremented on each LoadData call so that a response arriving after a newer request has
    /// started can be recognised and dropped.
    /// </summary>
    private int _loadVersion;

    [Inject] private ISearchApi SearchApi { get; init; } = null!;

    private long TotalCount { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // The stored value is updated even when the new arguments are invalid, so the same invalid
        // arguments set again do not count as a change.
        var hasSearchArgsChanged = _previousSearchArgs != SearchArgs;
        _previousSearchArgs = SearchArgs;
        if (hasSearchArgsChanged && SearchArgs.IsValid())
        {
            await LoadData(SearchArgs);

            // Load default values only if not yet done.
            if (TotalCountPerState.Count == 0)
            {
                await LoadInitialCountValues(SearchArgs);
            }
        }

        await base.OnParametersSetAsync();
    }

    private async Task LoadData(EvaluationWidgetSearchArgs searchArgs)
    {
        if (!searchArgs.IsValid())
        {
            return;
        }

        // Example: two calls start, taking versions 1 and 2; if call 1 finishes last, 1 != 2 and
        // its results are discarded. ElementsAreLoading stays true until call 2 finishes and
        // clears it.
        var loadVersion = ++_loadVersion;
        ElementsAreLoading = true;

        var response = await SearchApi
            .GetEvaluationWidgetSearchResultAsync(
                SearchUtils.CreateEvaluationWidgetSearchOptions(
                    storageId: searchArgs.TenantId,
                    companyId: searchArgs.CompanyId,
                    lcid: System.Globalization.CultureInfo.CurrentCulture.LCID,
                    7,
                    1,
                    searchTerm: searchArgs.SearchTerm,
                    sortBy: searchArgs.SortBy,
                    sortOrder: searchArgs.SortOrder,
                    authors: searchArgs.Assignees.Authors,
                    responsibles: searchArgs.Assignees.Responsibles,
                    useScopeFilters: searchArgs.EnableScopeFilters,
                    scopeFilters: searchArgs.CurrentScopeFilters,
                    validFromLower: searchArgs.SelectedTimespan.Start,
                    validFromUpper: searchArgs.SelectedTimespan.End,
                    typeOfInformationFilters: searchArgs.InfoTypeFilterValues,
                    states: searchArgs.SelectedStates));

        // Any response that fails this check is dropped before it changes any displayed state.
        if (loadVersion != _loadVersion) return;

        // Each result set below falls back to an empty collection when the status is unsuccessful
        // or the content is null, so the view never holds partial data from a failed call.
        Elements = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Values.ToUiElements()
            : new List<UiElement>();

        Facets = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Facets.ConsolidatedTypeFacet.ToAggregatedFacetInfos(true)
                .ConvertAll(x => new EvvitorSearchFacetValue<AggregatedFacetInfo>(x, x.Count ?? 0))
            : new();

        AllUsers = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Facets.ParticipantsFacet.ToUsers()
            : new();

        var currentCountPerState = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Facets.State
                .ToDictionary(x => x.Value, x => (int)x.Count!)
            : new Dictionary<string, int>();

        var countPerDateValues = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Facets.ValidFromInfoValue
                .ToDictionary(x => x.Value, x => (int)x.Count!)
            : new Dictionary<DateTime, int>();

        // Unlike the fields above, this reads the content without checking the status code and
        // gives 0 only when the content is null.
        TotalCount = response.Content?.TotalCount ?? 0;

        foreach (var persistedState in _supportedStates)
        {
            if (currentCountPerState.ContainsKey(persistedState))
            {
                // CurrentCountPerState is updated in place rather than replaced, so it always
                // holds exactly the supported states.
                CurrentCountPerState[persistedState] = currentCountPerState[persistedState];
            }
            else
            {
                CurrentCountPerState[persistedState] = 0;
            }
        }

        // Maps each year to twelve counts indexed by month minus one.
        var countPerMonthYear = new Dictionary<int, int[]>();

        foreach (var groupedByYear in countPerDateValues.GroupBy(x => x.Key.Year))
        {
            // Example: facet entries 2023-03-05 → 2 and 2023-03-20 → 4 both fall at index 2 and
            // add up to 6, giving 2023 → [0,0,6,0,…]. Months with no entries keep 0.
            var counts = groupedByYear.ToLookup(x => x.Key.Month - 1,
                x => x.Value);
            var countArray = new int[12];
            foreach (var item in counts)
            {
                countArray[item.Key] = item.Sum();
            }

            countPerMonthYear[groupedByYear.Key] = countArray;
        }

        FilteredElementDistribution = new ElementDistribution(countPerMonthYear);
        ElementsAreLoading = false;
    }

    /// <summary>
    /// Runs with only tenant, company, culture and the two fixed paging values, and with scope
    /// filters set to null. The resulting per-state counts and distribution are a baseline that
    /// ignores the user's current filters.
    /// </summary>
    private async Task LoadInitialCountValues(EvaluationWidgetSearchArgs searchArgs)
    {
        if (!searchArgs.IsValid())
        {
            return;
        }

        var response = await SearchApi
            .GetEvaluationWidgetSearchResultAsync(
                SearchUtils.CreateEvaluationWidgetSearchOptions(
                    storageId: searchArgs.TenantId,
                    companyId: searchArgs.CompanyId,
                    lcid: System.Globalization.CultureInfo.CurrentCulture.LCID,
                    7,
                    1,
                    scopeFilters: null));

        var currentCountPerState = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Facets.State
                .ToDictionary(x => x.Value, x => (int)x.Count!)
            : new Dictionary<string, int>();

        var countPerDateValues = response.IsSuccessStatusCode && response.Content != null
            ? response.Content.Facets.ValidFromInfoValue
                .ToDictionary(x => x.Value, x => (int)x.Count!)
            : new Dictionary<DateTime, int>();

        // Results are built in local variables and assigned together at the end, so
        // TotalCountPerState gets its three entries only after the whole response has been
        // processed.
        var countPerState = new Dictionary<string, int>();
        var countPerMonthYear = new Dictionary<int, int[]>();
        foreach (var persistedState in _supportedStates)
        {
            if (currentCountPerState.ContainsKey(persistedState))
            {
                countPerState[persistedState] = currentCountPerState[persistedState];
            }
            else
            {
                countPerState[persistedState] = 0;
            }
        }

        foreach (var groupedByYear in countPerDateValues.GroupBy(x => x.Key.Year))
        {
            var counts = groupedByYear.ToLookup(x => x.Key.Month - 1,
                x => x.Value);
            var countArray = new int[12];
            foreach (var item in counts)
            {
                countArray[item.Key] = item.Sum();
            }

            countPerMonthYear[groupedByYear.Key] = countArray;
        }

        TotalElementDistribution = new ElementDistribution(countPerMonthYear);
        TotalCountPerState = countPerState;
    }

    /// <summary>
    /// The callback task is started without being awaited, so this handler returns before the
    /// parent has handled the new arguments.
    /// </summary>
    private void SearchArgsChangedHandler(EvaluationWidgetSearchArgs searchArgs)
    {
        OnSearchArgsChanged.InvokeAsync(searchArgs);
    }

    /// <summary>
    /// Copies the widget's current filters into SearchParameters for the full search page, with the
    /// selected timespan turned into a DateTimeSet.
    /// </summary>
    private void ShowAllHandler()
    {
        var searchParameters = new SearchParameters
        {
            Assignees = SearchArgs.Assignees,
            InfoTypeFilterValues = SearchArgs.InfoTypeFilterValues,
            SearchTerm = SearchArgs.SearchTerm,
            SelectedStates = SearchArgs.SelectedStates,
            SortBy = SearchArgs.SortBy,
            SortOrder = SearchArgs.SortOrder,
            ValidFrom = DateTimeSet.Create(SearchArgs.SelectedTimespan.Start, SearchArgs.SelectedTimespan.End),
            UseScopeFilters = SearchArgs.CurrentScopeFilters.Count() > 0 && SearchArgs.EnableScopeFilters,
        };

        NavigationService.NavigateToSearch(searchParams: searchParameters);

        // The facet selection is set to an empty AggregatedFacetInfo before the search is
        // dispatched with the same parameters used for navigation.
        Dispatcher.Dispatch(new SelectFacetAction(new AggregatedFacetInfo()));
        Dispatcher.Dispatch(new SearchElementsAction(searchParameters));
    }

    private void SortingChangedHandler(SortBy sortBy, SortOrder sortOrder)
    {
        // Only sort field and order change; all other arguments are copied from the current
        // SearchArgs.
        var searchArgs = SearchArgs with
        {
            SortBy = sortBy,
            SortOrder = sortOrder
        };

        SearchArgsChangedHandler(searchArgs);
    }
}
