/*
 * Supplies a user list to the detail modal, dropping blank names at construction and returning
 * users sorted by name, ignoring case. Unlike the tag provider, filtering here needs search text:
 * a non-default filter with blank search text yields no users.
 */
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

/// <summary>
/// Represents a data provider for a list of users.
/// </summary>
/// <remarks>
/// This class extends the <see cref="BaseEnumerableDataProvider{RelatedElementRef}" /> class.
/// </remarks>
/// <param name="value">The current values.</param>
/// <param name="uiInformation">The UI information.</param>
public record UsersListDataProvider(IEnumerable<RelatedElementRef> value, DetailUiInformation uiInformation)
    : BaseEnumerableDataProvider<RelatedElementRef>(Validate(value), uiInformation)
{
    private static IEnumerable<RelatedElementRef> Validate(IEnumerable<RelatedElementRef>? value)
    {
        if (value == null) return Enumerable.Empty<RelatedElementRef>();
        return value.Where(u => !string.IsNullOrWhiteSpace(u.Name));
    }

    protected override IEnumerable<RelatedElementRef>?
        GetFilteredValue(DetailModalFilterArgs? filter = null)
    {
        var value = GetValueInternal();
        if (value == null) return Enumerable.Empty<RelatedElementRef>();
        if (filter == null || filter.IsDefault) return value;
        if (string.IsNullOrWhiteSpace(filter.SearchText)) return Enumerable.Empty<RelatedElementRef>();
        // When PropertyMatchesFilter reports a match for the filter, the whole sorted list is kept
        // without checking names.
        if (PropertyMatchesFilter(filter)) return value;

        // Otherwise a user stays only if its name contains the search text, ignoring case; a null
        // Name counts as no match.
        return value.Where(element =>
                element.Name?.Contains(filter.SearchText, StringComparison.OrdinalIgnoreCase) ??
                false)
            .ToList();
    }

    protected override IEnumerable<RelatedElementRef>? GetValueInternal()
    {
        return base.GetValueInternal()?.OrderBy(element => element.Name, StringComparer.OrdinalIgnoreCase);
    }
}
