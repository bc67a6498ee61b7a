/*
 * Supplies related tags to the detail modal, sorted by name and filtered by search text and
 * selected types. Entries with blank names are dropped once, at construction. Every read goes
 * through GetValueInternal, so filtered results stay in name order.
 */
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

/// <summary>
/// Represents a data provider for a list of related tags.
/// </summary>
/// <remarks>
/// This class extends the <see cref="BaseEnumerableDataProvider{RelatedElementRef}" /> class.
/// </remarks>
/// <param name="value">The current values.</param>
/// <param name="uiInformation">The UI information.</param>
public record RelatedTagDataProvider(IEnumerable<RelatedElementRef> value, DetailUiInformation uiInformation)
    : BaseEnumerableDataProvider<RelatedElementRef>(Validate(value), uiInformation)
{
    private static IEnumerable<RelatedElementRef> Validate(IEnumerable<RelatedElementRef>? value)
    {
        if (value == null) return Enumerable.Empty<RelatedElementRef>();
        return value.Where(u => !string.IsNullOrWhiteSpace(u.Name));
    }

    protected override IEnumerable<RelatedElementRef>? GetFilteredValue(DetailModalFilterArgs? filter = null)
    {
        var value = GetValueInternal();
        if (value == null) return Enumerable.Empty<RelatedElementRef>();
        if (filter == null || filter.IsDefault) return value;

        // With no types selected, the only test is whether the name contains the search text,
        // ignoring case.
        if (filter.SelectedTypes.Count == 0)
            return value.Where(
                    element => element.Name.Contains(filter.SearchText, StringComparison.OrdinalIgnoreCase))
                .ToList();

        // Otherwise an element must also match a selected type id. The id is compared with
        // ConsolidatedType.Key when present and with Type otherwise. For example, a tag with no
        // consolidated type and Type T passes only if some selected type has Id T.
        return value.Where(element => element.Name.Contains(filter.SearchText ?? string.Empty,
                                           StringComparison.OrdinalIgnoreCase)
                                       && filter.SelectedTypes.Any(types => types.Id ==
                                                                            (element.ConsolidatedType?.Key ??
                                                                             element.Type))).ToList();
    }

    protected override IEnumerable<RelatedElementRef>? GetValueInternal()
    {
        return base.GetValueInternal()?.OrderBy(element => element.Name, StringComparer.OrdinalIgnoreCase);
    }
}
