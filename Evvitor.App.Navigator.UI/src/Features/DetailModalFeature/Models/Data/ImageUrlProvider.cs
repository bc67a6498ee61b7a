/*
 * Exposes an image URL as a single item that can be hidden by the filter but is never matched by
 * text search.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record ImageUrlProvider : BaseDataProvider<string>
{
    public ImageUrlProvider(string value, DetailUiInformation uiInformation)
        : base(value, uiInformation)
    {
    }

    public override int GetCount(DetailModalFilterArgs? filter = null) =>
        GetFilteredValue(filter) is not null
            ? 1
            : 0;

    protected override string? GetFilteredValue(DetailModalFilterArgs? filter = null)
    {
        // Unlike the string provider, there is no blank check here, so an empty URL still counts
        // as one item under the default filter.
        if (filter is null || filter.IsDefault)
            return GetValueInternal();

        if (string.IsNullOrWhiteSpace(filter.SearchText))
            return null;

        if (PropertyMatchesFilter(filter))
        {
            return GetValueInternal();
        }

        // The URL text itself is never searched; only a property-level match keeps the image.
        return null;
    }
}
