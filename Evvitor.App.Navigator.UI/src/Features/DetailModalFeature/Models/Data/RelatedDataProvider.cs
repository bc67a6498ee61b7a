/*
 * Holds related elements that have non-blank names, sorted by name without regard to case. The
 * filter narrows them by search text and, when types are selected, by element type.
 */
using Evvitor.Service.Search.Models.Documents;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record RelatedDataProvider : BaseEnumerableDataProvider<RelatedElementRef>
{
    public RelatedDataProvider(IEnumerable<RelatedElementRef>? value, DetailUiInformation uiInformation)
        : base(Validate(value), uiInformation)
    {
    }

    /// <summary>
    /// A null input becomes empty, and elements with a blank name are removed.
    /// </summary>
    private static IEnumerable<RelatedElementRef> Validate(IEnumerable<RelatedElementRef>? value) =>
        value is null
            ? Enumerable.Empty<RelatedElementRef>()
            : value.Where(u => !string.IsNullOrWhiteSpace(u.Name));

    protected override IEnumerable<RelatedElementRef>? GetFilteredValue(DetailModalFilterArgs? filter = null)
    {
        if (GetValueInternal() is null)
        {
            return Enumerable.Empty<RelatedElementRef>();
        }

        if (filter is null || filter.IsDefault)
            return GetValueInternal();

        // When no type is selected, only the name is searched, ignoring case.
        if (filter.SelectedTypes.Count == 0)
            return GetValueInternal()!.Where(element => element.Name.Contains(filter.SearchText!, StringComparison.OrdinalIgnoreCase)).ToList();

        // With types selected, a null search text matches every name. The element's consolidated
        // type key, or its raw Type when that key is absent, must equal one selected Id. For
        // example, consolidated key "person" matches a selected Id "person" even if Type differs.
        return GetValueInternal()!
            .Where(element => element.Name.Contains(filter.SearchText ?? string.Empty, StringComparison.OrdinalIgnoreCase) && filter.SelectedTypes.Any(
                (MultiselectItem types) => (types.Id == (element.ConsolidatedType?.Key ?? element.Type)))).ToList();
    }

    /// <summary>
    /// Ordering is reapplied on each read, so filtered results inherit the name order.
    /// </summary>
    protected override IEnumerable<RelatedElementRef>? GetValueInternal() => base.GetValueInternal().OrderBy(element => element.Name, StringComparer.OrdinalIgnoreCase);
}
