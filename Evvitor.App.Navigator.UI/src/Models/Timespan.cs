namespace Evvitor.App.Navigator.UI.Models;

/// <summary>
/// A run of whole months, from the first moment of Start's month to the last moment of End's
/// month; the month filter of the evaluation widget selects one. Empty when either end is unset.
/// </summary>
public sealed record Timespan(DateTime? Start, DateTime? End)
{
    public static Timespan Empty { get; } = new(null, null);

    public bool IsEmpty => Start is null || End is null;

    /// <summary>
    /// The whole of the given year, January to December.
    /// </summary>
    public static Timespan Create(int year) => new(new DateTime(year, 1, 1), LastMoment(year, 12));

    /// <summary>
    /// This span widened so that it takes in the given month; an empty span becomes that month.
    /// </summary>
    public Timespan AddMonth(int year, int month)
    {
        var start = new DateTime(year, month, 1);
        var end = LastMoment(year, month);
        if (IsEmpty)
        {
            return new(start, end);
        }

        return new(start < Start ? start : Start, end > End ? end : End);
    }

    public bool Contains(int year, int month) =>
        !IsEmpty && new DateTime(year, month, 1) >= Start && new DateTime(year, month, 1) <= End;

    /// <summary>
    /// The first day of each month the span covers, in order.
    /// </summary>
    public DateTime[] GetMonths()
    {
        if (IsEmpty)
        {
            return [];
        }

        var months = new List<DateTime>();
        for (var month = new DateTime(Start.Value.Year, Start.Value.Month, 1); month <= End; month = month.AddMonths(1))
        {
            months.Add(month);
        }

        return months.ToArray();
    }

    private static DateTime LastMoment(int year, int month) => new DateTime(year, month, 1).AddMonths(1).AddTicks(-1);
}
