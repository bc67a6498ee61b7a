/*
 * Renders the search results page for a company and tenant. It reads everything it shows from the
 * Fluxor search state and global state, and turns user input into dispatched actions. Every change
 * to the search (filters, sorting, paging, resets) builds a new SearchParameters record with
 * `with` and sends it through DispatchSearchActions, which stores the parameters and then triggers
 * the search. The first search runs when the user is authenticated, either right away or after
 * SetCurrentStorageAction arrives, and it runs again from the scope filter selection callback.
 * Version history is fetched directly through ISearchApi and kept in a component property, not in
 * the store.
 */
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Fluxor;
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Components;

/// <summary>
/// Company and TenantId come from the route segments of the same names. Later code dereferences
/// both with the null-forgiving operator, so this route is assumed to always supply them.
/// </summary>
[Authorize]
[Route("/{Company}/{TenantId}/search")]
public class SearchResultComponent : Fluxor.Blazor.Web.Components.FluxorComponent
{
    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    internal IState<GlobalState> GlobalState { get; set; } = null!;

    [Inject]
    internal ISearchApi SearchApi { get; init; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    internal IState<SearchResultState> State { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// What this selection watches is set up by the Select call in OnInitialized, which picks
    /// CurrentScopeFilters out of GlobalState.
    /// </summary>
    [Inject]
    private IStateSelection<GlobalState, Service.Profile.Models.ScopeFilter.ScopeFilterValueDto> CurrentScopeFilters { get; init; } = null!;

    [Parameter]
    public string? Company { get; init; }

    [Parameter]
    public string? TenantId { get; init; }

    public View View => State.Value.View;

    private string? CurrentSearchTerm => State.Value.SearchParameters.SearchTerm;

    /// <summary>
    /// A single list held by the component and passed to every list row. Opening the history
    /// dropdown on any row therefore replaces the history that all rows receive.
    /// </summary>
    private ImmutableList<VersionHistoryItem>? CurrentVersionHistory { get; set; }

    private int CurrentPage => State.Value.SearchParameters.PageIndex;
    
    private long ElementCount => State.Value.TotalResultCount;

    /// <summary>
    /// Runs ToUiElements again on every read, so each render and each OpenDetailsModal call
    /// converts the state's elements afresh.
    /// </summary>
    private IEnumerable<UiElement> Elements => State.Value.Elements.ToUiElements();

    private bool IsLoading => State.Value.IsLoading;

    /// <summary>
    /// Example: 45 results with a page size of 20 gives 45 / 20 = 2.25, rounded up to 3 pages. Zero
    /// results gives 0, which Math.Max raises to 1 so paging always shows at least one page.
    /// </summary>
    private int PageCount => Math.Max(1, (int)Math.Ceiling((float)ElementCount / PageSize));

    private int PageSize => State.Value.SearchParameters.PageSize;

    private HashSet<TypeOfInformationFilterModel> TypesOfInformationFilter => State.Value.SearchParameters.InfoTypeFilterValues;

    private DateTimeSet ValidFrom => State.Value.SearchParameters.ValidFrom;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        
        // Subscribe to scope filter changes to re-run search with new filters
        CurrentScopeFilters.Select(
            state => state.CurrentScopeFilters,
            null,
            value => {
                // Search parameters saved by the navigation service take precedence over the
                // store's current parameters. DispatchInitialActions uses the same fallback.
                DispatchSearchActions(NavigationService.PopLastSearchParameters() ?? State.Value.SearchParameters);
            });
        
        // When user info is already authenticated, the search starts now. Otherwise it waits for
        // SetCurrentStorageAction.
        if (GlobalState.Value.UserInfo is { IsAuthenticated: true })
        {
            DispatchInitialActions();
            return;
        }
        
        // This handler runs on every SetCurrentStorageAction received while the component is
        // alive, so the initial search can be dispatched more than once.
        SubscribeToAction<SetCurrentStorageAction>(_ =>
        {
            DispatchInitialActions();
        });
    }

    protected override void OnParametersSet()
    {
        // Dispatched on every parameter set, so the store follows route changes of the tenant id
        // before the base class processes the parameters.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId!));
        
        base.OnParametersSet();
    }

    private void DispatchInitialActions()
    {
        DispatchSearchActions(NavigationService.PopLastSearchParameters() ?? State.Value.SearchParameters);
    }

    private void DispatchSearchActions(SearchParameters searchParameters)
    {
        // The parameters are stored before the search action is dispatched, so the state reflects
        // the requested search while it is processed.
        Dispatcher.Dispatch(new SetSearchParametersAction(searchParameters));
        Dispatcher.Dispatch(new SearchElementsAction(searchParameters));
    }

    private int GetFilterCount()
    {
        var searchParams = State.Value.SearchParameters;
        // Each bound of ValidFrom and each selected assignee, info type, organization and state
        // counts as one. Scope filters count as one only if they are enabled and non-empty, and a
        // non-blank FacetId adds one. Example: both date bounds, two authors and one info type
        // give 2 + 2 + 1 = 5. The search term, sorting and page are not counted.
        var filterCount = (searchParams.ValidFrom.LowerBound != null ? 1 : 0) +
                          (searchParams.ValidFrom.UpperBound != null ? 1 : 0) +
                          searchParams.Assignees.Responsibles.Count +
                          searchParams.Assignees.Authors.Count +
                          searchParams.InfoTypeFilterValues.Count +
                          searchParams.Organizations.Count +
                          searchParams.SelectedStates.Count +
                          (searchParams.UseScopeFilters && GlobalState.Value.CurrentScopeFilters.Count() > 0 ? 1 : 0) +
                          (!string.IsNullOrWhiteSpace(searchParams.FacetId) ? 1 : 0);

        return filterCount;
    }

    private void GotoSpecificPage(int page)
    {
        // Only the page index changes. Filters, sorting and the search term carry over.
        var newSearchParams = State.Value.SearchParameters with { PageIndex = page };
        DispatchSearchActions(newSearchParams);
    }

    private async Task LoadVersionHistory(string containerId)
    {
        // A blank container id clears the history without calling the API.
        if (string.IsNullOrWhiteSpace(containerId))
        {
            CurrentVersionHistory = ImmutableList<VersionHistoryItem>.Empty;
            
            return;
        }
        
        // Requests up to 1000 hits in version history mode, including non-current versions.
        // Results are limited to documents whose ContainerId field equals the given id, and the
        // LCID comes from the current UI thread culture.
        var searchOptions = new EvvitorSearchOptions
        {
            CompanyId = Company!,
            Lcid = CultureInfo.CurrentCulture.LCID,
            Size = 1000,
            Tenant = TenantId!,
            Mode = ViewMode.VersionHistory,
            IsCurrentVersion = false,
            SearchForPeoples = false,
            EnableFacets = false,
            SearchInDescriptions = false
        }
        .AppendFieldFilter("ContainerId", [containerId], LogicalOperator.And);
        
        var response = await SearchApi.GetVersionHistorySearchResultAsync(searchOptions);
        
        // A failed call or missing values leaves an empty list instead of the previously loaded
        // history.
        if (!response.IsSuccessStatusCode || response.Content?.Values == null)
        {
            CurrentVersionHistory = ImmutableList<VersionHistoryItem>.Empty;
            
            return;
        }

        // Orders the documents by Version, highest first.
        CurrentVersionHistory = response.Content.Values.Select(x => x.Document).OrderByDescending(x => x.Version)
            .ToImmutableList();
    }

    private void OnAssigneeSearch(string searchTerm)
    {
        Dispatcher.Dispatch(new SearchUserAction(searchTerm));
    }

    private void OnFilterChanged(FilterBarArgs args)
    {
        // Moves back to page 1 because the old page index may lie beyond the new result count.
        // SelectedStates and FacetId are not part of FilterBarArgs and carry over unchanged.
        var newSearchParams = State.Value.SearchParameters with
        {
            PageIndex = 1,
            Assignees = args.Assignees,
            ValidFrom = args.ValidFrom,
            InfoTypeFilterValues = args.InfoTypeFilterValues,
            UseScopeFilters = args.UseScopeFilters,
            Organizations = args.Organizations,
        };

        DispatchSearchActions(newSearchParams);
    }

    private void OpenDetailsModal(Guid elementId)
    {
        // Sends the selected id together with every element currently in the state, each converted
        // to a detail element.
        Dispatcher.Dispatch(new OpenDetailModalAction(elementId, Elements.Select(e => e.ToDetailElement()).ToList()));
    }

    private void ResetFiltersHandler()
    {
        // Clears every filter counted by GetFilterCount but keeps the search term and sorting.
        var newSearchParams = State.Value.SearchParameters with
        {
            PageIndex = 1,
            ValidFrom = DateTimeSet.Empty,
            Assignees = new Assignees(),
            InfoTypeFilterValues = new HashSet<TypeOfInformationFilterModel>(),
            SelectedStates = State.Value.SearchParameters.SelectedStates.Clear(),
            Organizations = new HashSet<MultiselectItem>(),
            UseScopeFilters = false,
            FacetId = null,
        };
        
        // Navigation happens before the reset search is dispatched.
        NavigationService.NavigateToSearch();
        
        DispatchSearchActions(newSearchParams);
    }

    private void ResetSearch()
    {
        // Only the search term is cleared. The page index and filters stay as they are.
        var newSearchParams = State.Value.SearchParameters with
        {
            SearchTerm = string.Empty,
        };

        // The same two actions in the same order as DispatchSearchActions.
        Dispatcher.Dispatch(new SetSearchParametersAction(newSearchParams));
        Dispatcher.Dispatch(new SearchElementsAction(newSearchParams));
    }

    /// <summary>
    /// Switching the view only changes state and does not trigger a new search.
    /// </summary>
    private void ShowGrid()
    {
        Dispatcher.Dispatch(new SetViewAction(View.Grid));
    }

    private void ShowList()
    {
        Dispatcher.Dispatch(new SetViewAction(View.List));
    }

    private void SortingChangedHandler(SortBy sortBy, SortOrder sortOrder)
    {
        // Goes back to page 1 because the new order changes which results fall on each page.
        var newSearchParams = State.Value.SearchParameters with
        {
            PageIndex = 1,
            SortBy = sortBy,
            SortOrder = sortOrder,
        };

        DispatchSearchActions(newSearchParams);
    }

    /// <summary>
    /// The render tree is written by hand with fixed sequence numbers, which Blazor uses to match
    /// frames between renders. Elements created inside the loops repeat the same numbers on every
    /// iteration.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var searchParams = State.Value.SearchParameters;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container pt-20 lg:pt-28 pb-24");

        builder.OpenComponent<SearchRefinementsComponent>(2);
        builder.AddComponentParameter(3, "CurrentSearchTerm", CurrentSearchTerm);
        builder.AddComponentParameter(4, "OnResetSearch", EventCallback.Factory.Create(this, ResetSearch));
        builder.CloseComponent();

        builder.AddMarkupContent(5, "\r\n\r\n    ");

        builder.OpenComponent<FilterBarComponent>(6);
        builder.AddComponentParameter(7, "Facets", State.Value.AggregatedFacetInfos);
        // Recomputed on every render from the current parameters and global scope filters.
        builder.AddComponentParameter(8, "FilterCount", GetFilterCount());
        builder.AddComponentParameter(9, "LoadedAssignees", State.Value.AllLoadedAssignees);
        builder.AddComponentParameter(10, "LoadedOrganizations", State.Value.AllLoadedOrganizations);
        builder.AddComponentParameter(11, "OnResetFilters", EventCallback.Factory.Create(this, ResetFiltersHandler));
        builder.AddComponentParameter(12, "OnAssigneeSearch", EventCallback.Factory.Create<string>(this, OnAssigneeSearch));
        builder.AddComponentParameter(13, "OnShowGrid", EventCallback.Factory.Create(this, ShowGrid));
        builder.AddComponentParameter(14, "OnShowList", EventCallback.Factory.Create(this, ShowList));
        // FilterBarComponent reports sorting as a tuple, which is split into the handler's two
        // arguments here.
        builder.AddComponentParameter(15, "OnSortingChanged",
            EventCallback.Factory.Create<(SortBy, SortOrder)>(this, args => SortingChangedHandler(args.Item1, args.Item2)));
        builder.AddComponentParameter(16, "OnFilterChanged", EventCallback.Factory.Create<FilterBarArgs>(this, OnFilterChanged));
        builder.AddComponentParameter(17, "SelectedAssignees", searchParams.Assignees);
        builder.AddComponentParameter(18, "SelectedOrganizations", searchParams.Organizations);
        builder.AddComponentParameter(19, "UseScopeFilter", searchParams.UseScopeFilters);
        builder.AddComponentParameter(20, "ScopeFilters", GlobalState.Value.CurrentScopeFilters);
        builder.AddComponentParameter(21, "TypesOfInformationFilter", TypesOfInformationFilter);
        builder.AddComponentParameter(22, "ValidFrom", ValidFrom);
        builder.AddComponentParameter(23, "View", View);
        builder.AddComponentParameter(24, "SortBy", searchParams.SortBy);
        builder.AddComponentParameter(25, "SortOrder", searchParams.SortOrder);
        builder.CloseComponent();

        // While a search is loading, the spinner replaces both the results and the paging control.
        if (IsLoading)
        {
            builder.AddMarkupContent(26, "<div class=\"sy-app-loader\"><i class=\"text-trueGray-400 far fa-5x fa-spin fa-spinner-third\"></i></div>");
        }
        else
        {
            // A View value other than Grid or List renders no results, but the paging control
            // below is still shown.
            if (View == View.Grid)
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "grid grid-cols-1 md:grid-cols-2 xl:grid-cols-3 3xl:grid-cols-4 gap-10");

                foreach (var element in Elements)
                {
                    builder.OpenComponent<Shared.Ui.Card>(29);
                    builder.AddComponentParameter(30, "Element", element);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }
            else if (View == View.List)
            {
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "bg-white rounded-lg shadow-lg divide-y divide-trueGray-200");

                foreach (var element in Elements)
                {
                    builder.OpenComponent<Shared.Ui.List>(33);
                    builder.AddComponentParameter(34, "Element", element);
                    builder.AddComponentParameter(35, "VersionHistory", CurrentVersionHistory);
                    // Released-on details are shown only when results are sorted by ReleasedOn.
                    builder.AddComponentParameter(36, "ShowReleasedOnInfo", searchParams.SortBy == SortBy.ReleasedOn);
                    // Opening a row's dropdown passes a container id to LoadVersionHistory. The
                    // awaited task finishes before the component re-renders with the new shared
                    // history.
                    builder.AddComponentParameter(37, "OnOpenVersionHistoryDropdown", EventCallback.Factory.Create<string>(this, LoadVersionHistory));
                    builder.AddComponentParameter(38, "OnOpenDetailsModal", EventCallback.Factory.Create<Guid>(this, OpenDetailsModal));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            // Receives PageCount, which is never below 1, even when there are no results.
            builder.OpenComponent<Shared.Ui.PagingComponent>(39);
            builder.AddComponentParameter(40, "ElementCount", ElementCount);
            builder.AddComponentParameter(41, "CurrentPage", CurrentPage);
            builder.AddComponentParameter(42, "PageSize", PageSize);
            builder.AddComponentParameter(43, "PageCount", PageCount);
            builder.AddComponentParameter(44, "OnChangePage", EventCallback.Factory.Create<int>(this, GotoSpecificPage));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
