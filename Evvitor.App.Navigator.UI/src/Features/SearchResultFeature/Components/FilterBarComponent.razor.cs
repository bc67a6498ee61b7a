/*
 * Holds the state and callbacks of a filter bar for search results. The parent passes the current
 * filter values in as parameters, and a change to any one filter is reported through
 * OnFilterChanged as a complete FilterBarArgs snapshot: the changed part comes from the handler's
 * argument and the rest is copied from the current parameters. The shown code never writes the
 * filter parameters itself, so the bar reflects a change only when the parent supplies new values.
 * Reset, grid or list view and sorting are exposed as separate callbacks, and a private flag
 * tracks the mobile filter panel.
 */
namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Components;

using System.Linq;
using Extensions;
using Fluxor;
using Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Models;
using Navigator.Models;
using Resources;
using Services;
using Shared.Ui.Filter;
using Evvitor.Service.Profile.Models.ScopeFilter;
using UI.Models;

[Authorize]
public partial class FilterBarComponent
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Parameter]
    public IEnumerable<EvvitorSearchFacetValue<AggregatedFacetInfo>> Facets { get; set; } = new List<EvvitorSearchFacetValue<AggregatedFacetInfo>>();

    [Parameter]
    public int FilterCount { get; init; }

    [Parameter]
    public IEnumerable<UserRef> LoadedAssignees { get; init; } = Enumerable.Empty<UserRef>();

    [Parameter]
    public IEnumerable<ElementRef> LoadedOrganizations { get; init; } = Enumerable.Empty<ElementRef>();

    [Parameter]
    public EventCallback<string> OnAssigneeSearch { get; set; }

    [Parameter]
    public EventCallback<FilterBarArgs> OnFilterChanged { get; set; }

    [Parameter]
    public EventCallback OnResetFilters { get; set; }

    [Parameter]
    public EventCallback OnShowGrid { get; set; }

    [Parameter]
    public EventCallback OnShowList { get; set; }

    [Parameter]
    public EventCallback<(SortBy, SortOrder)> OnSortingChanged { get; set; }

    /// <summary>
    /// Defaults to five empty lists and false, so the component can read scope filters even when
    /// the parent never sets them.
    /// </summary>
    [Parameter]
    public ScopeFilterValueDto ScopeFilters { get; init; } = new(new List<Guid>(), new List<Guid>(), new List<Guid>(), new List<string>(), new List<Guid>(), false);

    [Parameter]
    public SortBy SortBy { get; init; }

    [Parameter]
    public SortOrder SortOrder { get; init; }

    /// <summary>
    /// Like the other collection and set parameters, it starts non-null, so building FilterBarArgs
    /// never copies a null filter value.
    /// </summary>
    [Parameter]
    public Assignees SelectedAssignees { get; init; } = new();

    [Parameter]
    public HashSet<MultiselectItem> SelectedOrganizations { get; set; } = new();

    [Parameter]
    public HashSet<TypeOfInformationFilterModel> TypesOfInformationFilter { get; set; } = new();

    [Parameter]
    public DateTimeSet ValidFrom { get; init; } = DateTimeSet.Empty;

    [Parameter]
    public bool UseScopeFilter { get; init; }

    [Parameter]
    public Models.View View { get; init; }

    [Inject]
    private IFeatureService FeatureService { get; init; }

    /// <summary>
    /// Toggled only by OpenMobileFilter and CloseMobileFilter; it is component-local and never sent
    /// to the parent.
    /// </summary>
    private bool IsMobileFilterVisible { get; set; }

    private void CloseMobileFilter() => IsMobileFilterVisible = false;

    private async Task OnClearFilter()
    {
        // The parent's reset handler runs and completes before the re-render is requested.
        await OnResetFilters.InvokeAsync();
        // Requests a re-render once the reset has finished, so the bar redraws with whatever state
        // the parent now holds.
        StateHasChanged();
    }

    /// <summary>
    /// Each overload rebuilds the full snapshot and replaces one field. For example, when assignees
    /// change, ValidFrom, info types, the scope flag and organizations are copied unchanged from
    /// the current parameters, so the parent always gets every filter at once.
    /// </summary>
    private async Task OnFilterChangedInternal(Assignees assignees) => await OnFilterChanged.InvokeAsync(
        new FilterBarArgs
        {
            Assignees              = assignees,
            InfoTypeFilterValues   = TypesOfInformationFilter,
            ValidFrom              = ValidFrom,
            UseScopeFilters        = UseScopeFilter,
            Organizations          = SelectedOrganizations,
        });

    /// <summary>
    /// Replaces only the valid-from date set and keeps the other four values from the parameters.
    /// </summary>
    private async Task OnFilterChangedInternal(DateTimeSet validFrom) => await OnFilterChanged.InvokeAsync(
        new FilterBarArgs
        {
            Assignees              = SelectedAssignees,
            InfoTypeFilterValues   = TypesOfInformationFilter,
            ValidFrom              = validFrom,
            UseScopeFilters        = UseScopeFilter,
            Organizations          = SelectedOrganizations,
        });

    /// <summary>
    /// The boolean argument becomes UseScopeFilters; the ScopeFilters values themselves are not
    /// part of the snapshot.
    /// </summary>
    private async Task OnFilterChangedInternal(bool enableScopeFilters) => await OnFilterChanged.InvokeAsync(
        new FilterBarArgs
        {
            Assignees              = SelectedAssignees,
            InfoTypeFilterValues   = TypesOfInformationFilter,
            ValidFrom              = ValidFrom,
            UseScopeFilters        = enableScopeFilters,
            Organizations          = SelectedOrganizations,
        });

    /// <summary>
    /// The incoming set is passed on as the same instance, not copied.
    /// </summary>
    private async Task OnFilterChangedInternal(HashSet<MultiselectItem> organizations) => await OnFilterChanged.InvokeAsync(
        new FilterBarArgs
        {
            Assignees              = SelectedAssignees,
            InfoTypeFilterValues   = TypesOfInformationFilter,
            ValidFrom              = ValidFrom,
            UseScopeFilters        = UseScopeFilter,
            Organizations          = organizations,
        });

    /// <summary>
    /// Replaces only the information-type selections and keeps the rest from the current
    /// parameters.
    /// </summary>
    private async Task OnFilterChangedInternal(HashSet<TypeOfInformationFilterModel> infoTypeFilterValues) => await OnFilterChanged.InvokeAsync(
        new FilterBarArgs
        {
            Assignees              = SelectedAssignees,
            InfoTypeFilterValues   = infoTypeFilterValues,
            ValidFrom              = ValidFrom,
            UseScopeFilters        = UseScopeFilter,
            Organizations          = SelectedOrganizations,
        });

    private void OpenMobileFilter() => IsMobileFilterVisible = true;
}
