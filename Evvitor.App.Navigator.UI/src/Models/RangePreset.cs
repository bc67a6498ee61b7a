/*
 * A titled, numbered date range whose four values are all set by the constructor and are
 * afterwards changed only through initializers or with-expressions.
 */
namespace Evvitor.App.Navigator.UI.Models;

public record RangePreset
{
    public RangePreset(int id, string title, DateTime startDate, DateTime endDate)
    {
        Id = id;
        Title = title;
        StartDate = startDate;
        EndDate = endDate;
    }

    public int Id { get; init; }
    public string Title { get; init; }
    public DateTime StartDate { get; init; }
    public DateTime EndDate { get; init; }
}
