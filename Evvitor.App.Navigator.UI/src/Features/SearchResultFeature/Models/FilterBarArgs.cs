/*
 * Immutable bundle of filter-bar selections; the collection properties start empty rather than
 * null, and record equality compares those sets by reference, not by contents.
 */
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

public record FilterBarArgs
{
    public Assignees Assignees { get; init; } = new();
    public HashSet<TypeOfInformationFilterModel> InfoTypeFilterValues { get; init; } = new();
    public DateTimeSet ValidFrom { get; init; }
    public HashSet<MultiselectItem> Organizations { get; init; } = new();
    public bool UseScopeFilters { get; init; }
}
