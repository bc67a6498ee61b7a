/*
 * Code-behind for a subscription filter bar that keeps the current assignee, type, valid-from,
 * text and sort selections and forwards each change to the parent through its own event callback.
 * Each private handler stores the new value first and then invokes the matching callback, so local
 * state always equals what the parent was last given. Clearing resets the type and assignee child
 * filters silently, resets local state, then raises one clear callback.
 */
namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public partial class UserSubscriptionFilterBarComponent
{
    [Parameter]
    public IEnumerable<UserRef> AllUsers { get; init; } = ImmutableArray<UserRef>.Empty;

    /// <summary>
    /// Each aggregated facet is paired with its own Count; being a deferred projection, a fresh
    /// sequence is built on every read.
    /// </summary>
    private IEnumerable<EvvitorSearchFacetValue<AggregatedFacetInfo>> AllFacets =>
        Facets.Select(x => new EvvitorSearchFacetValue<AggregatedFacetInfo>(x, x.Count));

    [Parameter]
    public ImmutableList<AggregatedFacetInfo> Facets { get; init; } = ImmutableList<AggregatedFacetInfo>.Empty;

    [Parameter]
    public EventCallback<Assignees> OnAssigneeFilterChanged { get; init; }

    [Parameter]
    public EventCallback OnClearFilters { get; init; }

    [Parameter]
    public EventCallback<string> OnSortingChanged { get; init; }

    /// <summary>
    /// Retrieves the filtered total count of the current search
    /// </summary>
    [Parameter]
    public int TotalCount { get; set; }

    [Parameter]
    public EventCallback<string> OnTextFilterChanged { get; init; }

    [Parameter]
    public EventCallback<HashSet<TypeOfInformationFilterModel>> OnTypeFilterChanged { get; init; }

    [Parameter]
    public EventCallback<DateTimeSet> OnValidFromFilterChanged { get; init; }

    /// <summary>
    /// ClearFilters dereferences this and TypeFilter, so both must be set before clearing runs.
    /// </summary>
    private AssigneeFilter AssigneeFilter { get; set; }

    [Inject]
    private IDateService DateService { get; set; }

    private DateFilter DateFilter { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    private Assignees CurrentAssignees { get; set; } = new Assignees();

    /// <summary>
    /// Starts at the enum's default value, while the sort key starts at Name.
    /// </summary>
    private SortOrder CurrentSortOrder { get; set; }

    private SortBy CurrentSortBy { get; set; } = SortBy.Name;

    private HashSet<TypeOfInformationFilterModel> CurrentTypeFilters { get; set; } =
        new HashSet<TypeOfInformationFilterModel>();

    private DateTimeSet CurrentValidFrom { get; set; } = DateTimeSet.Empty;
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    private string FilterText { get; set; }

    private TypeFilter TypeFilter { get; set; }

    private async Task AssigneeFilterChanged(Assignees newFilters)
    {
        CurrentAssignees = newFilters;
        await OnAssigneeFilterChanged.InvokeAsync(CurrentAssignees);
    }

    private async Task ClearFilters()
    {
        // Resetting the children without their own change events means the parent gets a single
        // OnClearFilters call instead of one callback per filter.
        TypeFilter.ClearFiltersWithoutInvoke();
        await AssigneeFilter.ClearFiltersWithoutInvokeAsync();
        // New empty instances replace the sets rather than clearing them, so a set already handed
        // to the parent is not mutated; text and sort state are left unchanged.
        CurrentTypeFilters = new HashSet<TypeOfInformationFilterModel>();
        CurrentValidFrom = DateTimeSet.Empty;
        CurrentAssignees = new Assignees();

        await OnClearFilters.InvokeAsync();
    }

    private async Task SortingChanged(SortBy sortBy, SortOrder sortOrder)
    {
        CurrentSortBy = sortBy;
        CurrentSortOrder = sortOrder;
        // The key and order enum names are joined with no separator, e.g. Name with the default
        // order yields "Name" followed by that order's name.
        await OnSortingChanged.InvokeAsync(CurrentSortBy.ToString() + CurrentSortOrder.ToString());
    }

    private async Task TextFilterChanged(string filterText)
    {
        FilterText = filterText;
        await OnTextFilterChanged.InvokeAsync(FilterText);
    }

    private async Task TypeFilterChanged(HashSet<TypeOfInformationFilterModel> newFilters)
    {
        CurrentTypeFilters = newFilters;
        await OnTypeFilterChanged.InvokeAsync(CurrentTypeFilters);
    }

    private async Task ValidFromFilterChanged(DateTimeSet newFilter)
    {
        CurrentValidFrom = newFilter;
        await OnValidFromFilterChanged.InvokeAsync(CurrentValidFrom);
    }
}
