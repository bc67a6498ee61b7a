/*
 * Keeps the dashboard search arguments and, whenever a filter changes, builds a copy with only
 * that filter replaced and hands it to the parent through OnSearchArgsChanged. The component never
 * stores the new arguments itself, so the bar only shows a change once the parent passes updated
 * SearchArgs back in. Info-type filters are kept per tab, keyed by ActiveTabId, while the other
 * filters apply to every tab.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[Authorize]
public partial class OverviewWidgetFilterBarComponent
{
    private DashboardSearchArgs _searchArgs = new DashboardSearchArgs();

    /// <summary>
    /// Gets the <see cref="Facets"/> for eacht tab.
    /// </summary>
    [Parameter]
    public Dictionary<string, ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>>> Facets { get; init; } = new();

    /// <summary>
    /// Gets the id of the active tab for which the <see cref="SearchArgs"/> are valid.
    /// </summary>
    [Parameter]
    public string? ActiveTabId { get; set; }

    [Parameter]
    public EventCallback<DashboardSearchArgs> OnSearchArgsChanged { get; init; }

    [Parameter]
    public DashboardSearchArgs SearchArgs
    {
        get => _searchArgs;
        // A null assigned by the parent becomes fresh default arguments, so SearchArgs is never
        // null here.
        init => _searchArgs = value ?? new DashboardSearchArgs();
    }

    [Parameter]
    public Dictionary<string, ImmutableList<UserRef>> Users { get; init; } = new();

    /// <summary>
    /// Occurs when any of the filters have been changed.
    /// </summary>
    private async Task OnFilterChanged(string? searchTerm = null,
                                       Assignees? users = null,
                                       HashSet<TypeOfInformationFilterModel>? infoTypeFilterValues = null,
                                       bool? enableScopeFilters = null,
                                       DateTimeSet? validFrom = null)
    {
        // Each null argument means "unchanged" and falls back to the current value; for example, a
        // call with only searchTerm "x" keeps the current assignees and dates. An empty string is
        // not null, so it does clear the search term. Info-type filters replace only the active
        // tab's entry, using the empty-string key when ActiveTabId is null.
        var newArgs = SearchArgs with
                      {
                          SearchTerm = searchTerm ?? SearchArgs.SearchTerm,
                          Assignees = users ?? SearchArgs.Assignees,
                          InfoTypeFilterValues = infoTypeFilterValues is null ? SearchArgs.InfoTypeFilterValues : SearchArgs.InfoTypeFilterValues.SetItem(ActiveTabId ?? string.Empty, infoTypeFilterValues),
                          EnableScopeFilters = enableScopeFilters ?? SearchArgs.EnableScopeFilters,
                          ValidFrom = validFrom ?? SearchArgs.ValidFrom
                      };

        // The parent must feed the result back into SearchArgs, or the next change starts from the
        // old values.
        await OnSearchArgsChanged.InvokeAsync(newArgs);
    }

    private async Task ResetFiltersHandler()
    {
        // Clears the search term, the info-type filters of every tab, the assignees and the
        // valid-from set, but keeps EnableScopeFilters and any other fields unchanged.
        var searchArgs = SearchArgs with
                         {
                             SearchTerm = string.Empty,
                             InfoTypeFilterValues = ImmutableDictionary<string, HashSet<TypeOfInformationFilterModel>>.Empty,
                             Assignees = new Assignees(),
                             ValidFrom = DateTimeSet.Empty
                         };

        await OnSearchArgsChanged.InvokeAsync(searchArgs);
    }
}
