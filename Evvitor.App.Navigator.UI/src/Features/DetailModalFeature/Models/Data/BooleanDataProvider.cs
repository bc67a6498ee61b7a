/*
 * Provider for a nullable boolean that exposes its value only when no filter is active or the
 * search text matches the property's display name.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record BooleanDataProvider: BaseDataProvider<bool?>
{
    public BooleanDataProvider(
        bool? value,
        DetailUiInformation uiInformation
    ): base(
        value,
        uiInformation
    )
    {
    }

    /// <summary>
    /// Gives 1 only for a non-null filtered value, so a stored null and a non-matching search both
    /// count 0.
    /// </summary>
    public override int GetCount(DetailModalFilterArgs filter = null) => GetFilteredValue(filter).HasValue ? 1 : 0;

    protected override bool? GetFilteredValue(DetailModalFilterArgs filter = null)
    {
        if (filter == null || filter.IsDefault)
        {
            return GetValueInternal();
        }
        if (string.IsNullOrWhiteSpace(filter.SearchText))
        {
            return null;
        }

        return PropertyMatchesFilter(filter) ? GetValueInternal() : null;
    }
}
