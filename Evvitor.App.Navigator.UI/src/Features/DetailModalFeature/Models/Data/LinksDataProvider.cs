/*
 * Holds an element's links, dropping those without a title and always exposing the rest sorted by
 * title without regard to case. The filter keeps links whose title or name contains the search
 * text.
 */
using Evvitor.Service.Search.Models.Documents;
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record LinksDataProvider : BaseEnumerableDataProvider<LinkRef>
{
    public LinksDataProvider(IEnumerable<LinkRef>? value, DetailUiInformation uiInformation)
        : base(Validate(value), uiInformation)
    {
    }

    /// <summary>
    /// A null input becomes an empty sequence, and links with a blank title are removed before
    /// storage.
    /// </summary>
    private static IEnumerable<LinkRef> Validate(IEnumerable<LinkRef>? value) =>
        value is null
            ? Enumerable.Empty<LinkRef>()
            : value.Where(u => !string.IsNullOrWhiteSpace(u.Title));

    protected override IEnumerable<LinkRef>? GetFilteredValue(DetailModalFilterArgs? filter = null)
    {
        if (GetValueInternal() is null)
        {
            return Enumerable.Empty<LinkRef>();
        }

        if (filter is null || filter.IsDefault)
            return GetValueInternal();

        // A non-default filter with blank search text shows no links.
        if (string.IsNullOrWhiteSpace(filter.SearchText))
            return Enumerable.Empty<LinkRef>();

        // A link is kept when its title or its name contains the search text, ignoring case; null
        // titles and names never match.
        return GetValueInternal()!
            .Where(element => element.Title?.Contains(filter.SearchText, StringComparison.OrdinalIgnoreCase) == true
                              || element.Name?.Contains(filter.SearchText, StringComparison.OrdinalIgnoreCase) == true).ToList();
    }

    /// <summary>
    /// Sorting is applied on every read, so both unfiltered and filtered results come ordered by
    /// title.
    /// </summary>
    protected override IEnumerable<LinkRef>? GetValueInternal() => base.GetValueInternal().OrderBy(element => element.Title, StringComparer.OrdinalIgnoreCase);
}
