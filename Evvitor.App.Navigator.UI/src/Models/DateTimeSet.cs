/*
 * Represents an optional date range widened to whole days: the lower bound is cut to midnight and
 * the upper bound is moved to the last tick of its day. Instances come from Create or Empty, and
 * the constructor raises an upper bound that falls before the lower bound.
 */
namespace Evvitor.App.Navigator.UI.Models;

public record DateTimeSet
{
    private DateTime? _lowerBound;
    private DateTime? _upperBound;

    private DateTimeSet(DateTime? lowerBound = null, DateTime? upperBound = null)
    {
        if (lowerBound != null && upperBound != null)
        {
            // The comparison uses UTC and happens before truncation, so a lower bound of 5 March
            // and an upper bound of 3 March end as 5 March 00:00 to 5 March 23:59:59.9999999.
            if (upperBound.Value.ToUniversalTime() < lowerBound.Value.ToUniversalTime())
            {
                upperBound = lowerBound.Value;
            }
        }

        LowerBound = lowerBound;
        UpperBound = upperBound;
    }

    public static DateTimeSet Empty => new(null, null);

    public DateTime? LowerBound
    {
        get => _lowerBound;
        init
        {
            if (value != null)
            {
                value = value.Value.Date;
            }

            _lowerBound = value;
        }
    }

    public DateTime? UpperBound
    {
        get => _upperBound;
        init
        {
            if (value != null)
            {
                // For example, 3 March 14:00 becomes 3 March 23:59:59.9999999, so the whole end
                // day is included.
                value = value.Value.Date.AddDays(1).AddTicks(-1);
            }

            _upperBound = value;
        }
    }

    public static DateTimeSet Create(DateTime? lowerBound = null, DateTime? upperBound = null)
    {
        return new DateTimeSet(lowerBound, upperBound);
    }
}
