/*
 * Shows a filterable list of journal resource relations. The Resources parameter is narrowed by a
 * case-insensitive name search and a multiselect type filter, and both filters must pass. The list
 * is rebuilt from the current filter state each time FilteredResources is read. The two change
 * handlers only store new filter values, so the next render picks them up. The type options come
 * from the full, unfiltered list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

[Authorize]
public partial class DetailsResourceComponent : FluxorComponent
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
    public ImmutableList<JournalElementRelation> Resources { get; init; } = ImmutableList<JournalElementRelation>.Empty;

    [Parameter]
    public EventCallback<(Guid elementId, ImmutableList<JournalElementRelation> allLoadedRelations)> OnOpenDetailsModal { get; init; }

    /// <summary>
    /// Recomputed on every read with no caching. A resource is kept only when both filters pass, so
    /// an empty search and no selected types keep every resource.
    /// </summary>
    private ImmutableList<JournalElementRelation> FilteredResources => Resources
        .Where(resource =>
        {
            return MatchesTextFilter(resource) && MatchesTypeFilter(resource);
        }).ToImmutableList();

    private HashSet<MultiselectItem> SelectedResourceTypes { get; set; } = new();

    // Text filter for searching resources by name
    private string ResourceFilterText { get; set; }

    [Inject] private IStateSelection<JournalState, ImmutableList<LinksElement>> ResourceLinks { get; init; }

    public bool MatchesTypeFilter(JournalElementRelation element)
    {
        // No selected types means no type filtering. Otherwise the key is the consolidated type
        // key when present, else the raw Type. For example, a relation with Type "x" and no
        // ConsolidatedType matches only a selected item whose Id is "x".
        return SelectedResourceTypes.Count == 0 || SelectedResourceTypes.Any(y => y.Id == (element.ConsolidatedType?.Key ?? element.Type));
    }

    protected override void OnInitialized()
    {
        // Narrows the injected state selection to the ContentLinks of JournalState.
        this.ResourceLinks.Select(x => x.ContentLinks);
        base.OnInitialized();
    }

    private List<MultiselectItem> AllTypes()
    {
        // Create filter list from ALL resources (unfiltered) so users can see all available types
        // and check/uncheck them to toggle the filter behavior
        return Resources
            .Select(rs => new MultiselectItem { Id = rs.ConsolidatedType?.Key ?? rs.Type, Name = rs.ConsolidatedTypeName })
            .Distinct()
            .OrderBy(x => x.Name)
            .ToList();
    }

    // Text filter matching
    private bool MatchesTextFilter(JournalElementRelation element)
    {
        // A null, empty or whitespace-only search disables text filtering.
        if (string.IsNullOrWhiteSpace(ResourceFilterText))
            return true;

        // Resources with a null Name never match a non-blank search.
        return element.Name?.Contains(ResourceFilterText, StringComparison.OrdinalIgnoreCase) == true;
    }

    private void OnResourceFilterTextChanged(string resourceFilterText)
    {
        this.ResourceFilterText = resourceFilterText;
    }

    private void OnResourceTypeFilterChanged(HashSet<MultiselectItem> typeList)
    {
        // Stores the caller's set reference as it is. Passing an empty set turns type filtering
        // off.
        this.SelectedResourceTypes = typeList;
    }
}
