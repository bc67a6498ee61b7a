/*
 * Wraps a single string value and reports it as one item or none, depending on whether it survives
 * the detail modal's search filter.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record DefaultDataProvider : BaseDataProvider<string>
{
    public DefaultDataProvider(string? value, DetailUiInformation uiInformation)
        : base(value, uiInformation)
    {
    }

    /// <summary>
    /// The count is 1 when filtering leaves a value and 0 otherwise, so a blank value always counts
    /// as 0.
    /// </summary>
    public override int GetCount(DetailModalFilterArgs? filter = null) =>
        GetFilteredValue(filter) is not null
            ? 1
            : 0;

    protected override string? GetFilteredValue(DetailModalFilterArgs? filter = null)
    {
        if (string.IsNullOrWhiteSpace(GetValueInternal()))
        {
            return null;
        }

        if (filter is null || filter.IsDefault)
            return GetValueInternal();

        // A non-default filter with blank search text hides the value, even when the property
        // itself would match the filter.
        if (string.IsNullOrWhiteSpace(filter.SearchText))
            return null;

        if (PropertyMatchesFilter(filter))
        {
            return GetValueInternal();
        }

        // The value is kept by a case-insensitive substring test, so a search for "ab" keeps
        // "CAB"; the blank check at the top guarantees the value is not null here.
        return GetValueInternal()!.Contains(filter.SearchText, StringComparison.OrdinalIgnoreCase) ? GetValueInternal() : null;
    }
}
