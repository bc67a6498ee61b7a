/*
 * Holds a search's filters, paging and sort settings in a record whose init-only properties are
 * set at creation or copied with changes through with-expressions.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

public record SearchParameters
{
    public Assignees Assignees { get; init; } = new();
    
    public HashSet<MultiselectItem> Organizations { get; init; } = new();

    public string? FacetId { get; init; }

    public HashSet<TypeOfInformationFilterModel> InfoTypeFilterValues { get; init; } = new();
    
    /// <summary>
    /// Defaults to the first page with twelve items per page.
    /// </summary>
    public int PageIndex { get; init; } = 1;

    public int PageSize { get; init; } = 12;

    public string SearchTerm { get; init; }

    public ImmutableList<string> SelectedStates { get; init; } = ImmutableList.Create<string>();

    public SortBy SortBy { get; init; }

    public SortOrder SortOrder { get; init; }

    public bool UseScopeFilters { get; init; }

    /// <summary>
    /// Starts as DateTimeSet.Empty instead of null.
    /// </summary>
    public DateTimeSet ValidFrom { get; init; } = DateTimeSet.Empty;
}
