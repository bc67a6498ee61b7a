/*
 * Immutable record holding the live data flags, an optional start and end date, and a count.
 */
namespace Evvitor.App.Navigator.Models.Configuration;

public sealed record LiveDataInfo
{
    public bool ShowLiveData { get; init; }

    public bool IsLiveDataLoading { get; init; }

    public DateTime? StartDate { get; init; }

    public DateTime? EndDate { get; init; }

    public int LiveDataCount { get; init; } 
}
