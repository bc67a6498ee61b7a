/*
 * Stores per-year counts split into twelve monthly buckets and answers month, year and timespan
 * totals from them. Years with no data read as twelve zeros, so lookups for unknown years return
 * zeros instead of failing.
 */
namespace Evvitor.App.Navigator.UI.Models;

public class ElementDistribution
{
    private readonly Dictionary<int, int[]> _data = new();

    public ElementDistribution(Dictionary<int, int[]> data)
    {
        // Every array must hold exactly twelve entries because month lookups index it by month
        // minus one.
        if (data == null || data.Any(x => x.Value.Length != 12))
        {
            throw new ArgumentException("Some values of the given element distribution has more or less than 12 elements.");
        }

        _data = data;
    }

    public ElementDistribution()
    {
    }

    public int[] Years => _data.Keys.OrderBy(x => x).ToArray();

    public int[] GetByTimespan(Timespan timespan)
    {
        if (timespan?.IsEmpty ?? true)
        {
            return [];
        }

        // Only the start's year is read: a start in March and an end in May take indices 2 to 4,
        // which is three months. An end month before the start month gives Take a count below one,
        // so the result is empty.
        return GetByYear(timespan.Start.Value.Year).Skip(timespan.Start.Value.Month - 1).Take(timespan.End.Value.Month - timespan.Start.Value.Month + 1).ToArray();
    }

    public int[] GetByYear(int year)
    {
        // For known years this returns the stored array itself.
        return _data.TryGetValue(year, out var result) ? result : new int[12];
    }

    public int GetCountByMonth(int year, int month)
    {
        if (month < 1 || month > 12)
        {
            return 0;
        }

        return GetByYear(year)[month - 1];
    }

    public int GetCountByTimespan(Timespan timespan)
    {
        return GetByTimespan(timespan).Sum();
    }

    public int GetCountByYear(int year)
    {
        return GetByYear(year).Sum();
    }
}
