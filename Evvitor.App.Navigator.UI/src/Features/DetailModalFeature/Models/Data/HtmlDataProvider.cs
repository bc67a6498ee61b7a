/*
 * Provides an HTML string whose search filter matches the document's visible text instead of the
 * raw markup, while still returning the original HTML for display.
 */
using HtmlAgilityPack;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record HtmlDataProvider : DefaultDataProvider
{
    private readonly string InnerValue;

    public HtmlDataProvider(string? value, DetailUiInformation uiInformation)
        : base(value, uiInformation)
    {
        HtmlDocument document = new HtmlDocument();
        document.LoadHtml(value);
        // The text is extracted once with HtmlAgilityPack, so a search for "b" misses "<b>Hi</b>"
        // because the search only sees "Hi".
        InnerValue = document.DocumentNode.InnerText;
    }

    protected override string? GetFilteredValue(DetailModalFilterArgs? filter = null)
    {
        if (string.IsNullOrWhiteSpace(GetValueInternal()))
        {
            return null;
        }

        if (filter is null || filter.IsDefault)
            return GetValueInternal();

        if (string.IsNullOrWhiteSpace(filter.SearchText))
            return null;

        if (PropertyMatchesFilter(filter))
        {
            return GetValueInternal();
        }

        // A match returns the raw HTML, not the extracted text.
        return InnerValue.Contains(filter.SearchText, StringComparison.OrdinalIgnoreCase) ? GetValueInternal() : null;
    }
}
