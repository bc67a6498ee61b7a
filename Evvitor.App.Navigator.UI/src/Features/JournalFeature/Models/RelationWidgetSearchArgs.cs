/*
 * Immutable query state for one relation widget tab: filter text, paging, selected relation names
 * and types, and sorting.
 */
#nullable disable

using Evvitor.App.Navigator.Models;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record RelationWidgetSearchArgs
{
    public string FilterText { get; init; }
    /// <summary>
    /// Pages are numbered from 1. PageSize defaults to the view model's shared page size of 20.
    /// </summary>
    public int Page { get; init; } = 1;
    public int PageSize { get; init; } = RelationWidgetViewModel.PAGE_SIZE;
    /// <summary>
    /// The selection sets start empty rather than null, and the init accessor still lets their
    /// contents be changed.
    /// </summary>
    public HashSet<string> SelectedRelationNames { get; init; } = new HashSet<string>();
    public HashSet<string> SelectedTypes { get; init; } = new HashSet<string>();
    public SortBy SortBy { get; init; } = SortBy.Default;
    public SortOrder SortOrder { get; init; }
}
