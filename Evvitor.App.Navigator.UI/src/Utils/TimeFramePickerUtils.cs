/*
 * Returns today's date and the date a fixed number of days earlier, as the start and end of a
 * preset range.
 */
namespace Evvitor.App.Navigator.UI.Utils;

public static class TimeFramePickerUtils
{
	/// <summary>
	/// Both ends fall at midnight, so seven days gives a start exactly one week before today.
	/// </summary>
	public static (DateTime startDate, DateTime endDate) GetLast7Days()
	{
		DateTime endDate = DateTime.Today.ToLocalTime();
		DateTime startDate = endDate.AddDays(-7);

		return (startDate, endDate);
	}

	public static (DateTime startDate, DateTime endDate) GetLast365Days()
	{
		DateTime endDate = DateTime.Today.ToLocalTime();
		DateTime startDate = endDate.AddDays(-365);

		return (startDate, endDate);
	}

    public static (DateTime startDate, DateTime endDate) GetLast30Days()
    {
        DateTime endDate = DateTime.Today.ToLocalTime();
        DateTime startDate = endDate.AddDays(-30);

        return (startDate, endDate);
    }
}
