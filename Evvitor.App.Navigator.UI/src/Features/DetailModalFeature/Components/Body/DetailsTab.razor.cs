/*
 * Backs the details tab, which lists a category's detail groups and filters them by per-category
 * filter arguments kept in the Fluxor store. On every parameter set it regroups the displays by
 * their group and rebuilds the type options from providers that yield related element references.
 * Filter changes go out as an action keyed by the category name, and reads look up that same key
 * in the state. Counts and the list of visible groups are computed from each provider under the
 * current filters.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body;

public partial class DetailsTab
{
    [Parameter, EditorRequired]
    public ImmutableList<DetailUiDisplay> Groups { get; init; } = ImmutableList<DetailUiDisplay>.Empty;

    [Parameter, EditorRequired]
    public ICategory Category { get; init; }

    [Parameter, EditorRequired]
    public IFullDetailElement Element { get; init; }

    [Parameter]
    public bool SideBySide { get; init; }

    private List<MultiselectItem> AvailableTypes { get; set; } = [];
    /// <summary>
    /// Recomputed on every read: the counts of all providers under the current filters are summed,
    /// e.g. providers counting 3, 0 and 2 give 5.
    /// </summary>
    private int FilterCountTotal => Groups.Sum(x => x.DataProvider.GetCount(GetFilters()));
    private IEnumerable<IGrouping<IGroup, DetailUiDisplay>> GroupedByGroup { get; set; }
    [Inject] private IState<DetailModalState> State { get; init; }

    /// <summary>
    /// Only providers of related element references add options, and other provider types are
    /// skipped. GetValue is called with null rather than the current filters, and the HashSet drops
    /// items that MultiselectItem equality treats as the same before the result is sorted by name.
    /// </summary>
    private static List<MultiselectItem> GetAllAvailableTypes(ImmutableList<DetailUiDisplay> groups)
    {
        var allItems = new HashSet<MultiselectItem>();

        foreach (var searchResult in groups.Select(x => x.DataProvider))
        {
            // The name uses StereotypeName, else ConsolidatedTypeName, with TypeName appended in
            // parentheses when Stereotype is not blank; e.g. "Gate" with TypeName "Task" gives
            // "Gate (Task)".
            if (searchResult is IDetailDataProvider<IEnumerable<Evvitor.Service.Search.Models.Documents.RelatedElementRef>> enumerableChangedToRelatedRef)
                allItems.UnionWith(enumerableChangedToRelatedRef.GetValue(null).Select(rs => new MultiselectItem { Id = rs.ConsolidatedType.Key, Name = (rs.StereotypeName ?? rs.ConsolidatedTypeName) + (string.IsNullOrWhiteSpace(rs.Stereotype) ? "" : " (" + rs.TypeName + ")") })); //Search TypeName and Stereotype
        }

        return allItems.OrderBy(x => x.Name).ToList();
    }

    protected override void OnParametersSet()
    {
        // GroupBy is deferred, so GroupedByGroup is re-run from Groups each time it is enumerated.
        // It must be set here before GetGroupsWithData reads it.
        this.GroupedByGroup = this.Groups.GroupBy(x => x.Group);
        this.AvailableTypes = GetAllAvailableTypes(this.Groups);
        base.OnParametersSet();
    }

    /// <summary>
    /// Unlike GetFilters, this reads Category.Name without a null check, so Category must be set.
    /// </summary>
    private void FilterChanged(DetailModalFilterArgs args)
            => Dispatcher.Dispatch(new SetDetailModalFilterArgsAction(this.Category.Name, args));

    /// <summary>
    /// A null Category looks up the empty-string key. A missing entry yields fresh default
    /// arguments that are not stored in the state.
    /// </summary>
    private DetailModalFilterArgs GetFilters()
            => this.State.Value.SelectedFilters.TryGetValue(this.Category?.Name ?? string.Empty, out DetailModalFilterArgs found) ? found : new DetailModalFilterArgs();

    private List<IGrouping<IGroup, DetailUiDisplay>> GetGroupsWithData()
    {
        List<IGrouping<IGroup, DetailUiDisplay>> result = new();
        DetailModalFilterArgs currentFilters = this.GetFilters();
        foreach (IGrouping<IGroup, DetailUiDisplay> grouping in this.GroupedByGroup)
        {
            // A group stays only if its providers' counts sum above zero, e.g. 0 and 0 drops it.
            var countOfElements = grouping.ToList().Select(x => x).Sum(x => x.DataProvider.GetCount(currentFilters));
            if (countOfElements > 0)
                result.Add(grouping);
        }
        return result;
    }
}
