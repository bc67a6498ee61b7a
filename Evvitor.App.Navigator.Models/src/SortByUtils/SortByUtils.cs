/*
 * Reports whether a SortBy value orders by date; only ValidFrom, ReleasedOn and ChangedOn do.
 */
namespace Evvitor.App.Navigator.Models.SortByUtils;

public static class SortByUtils
{
    public static bool SortedByDate(this SortBy sortBy)
     => sortBy switch
    {
        SortBy.ValidFrom => true,
        SortBy.ReleasedOn => true,
        SortBy.ChangedOn => true,
        _ => false
    };
}
