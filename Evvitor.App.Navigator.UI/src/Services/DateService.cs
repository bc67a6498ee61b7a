namespace Evvitor.App.Navigator.UI.Services;

/// <summary>
/// Dates as the user sees them: the browser's local clock, and the times the backend stores (in
/// UTC) shifted to the local time zone.
/// </summary>
public class DateService : IDateService
{
    public DateTime GetLocalDate() => DateTime.Now;

    public DateTime? ToStorageTime(DateTime? dateTime) => dateTime?.ToLocalTime();
}
