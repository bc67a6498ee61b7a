namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

/// <summary>
/// Represents information about live data for an element
/// </summary>
public record LiveDataInfoForElement
{
    /// <summary>
    /// Flag, indicates whether Live data are loading or not
    /// </summary>
    public bool IsLoading { get; set; }

    /// <summary>
    /// Flag, indicates Live data has been loaded after element has been changed
    /// </summary>
    public bool LoadedAfterElementChanged { get; set; }

    /// <summary>
    /// Defaults to false until a live-data check reports availability.
    /// </summary>
    public bool IsAvailable { get; set; } = false;

    /// <summary>
    /// Flag, indicates whether current element has valid Live data provider
    /// </summary>
    public bool ElementHasLiveData { get; set; }

    /// <summary>
    /// Optional time range for live data; null leaves that end unbounded.
    /// </summary>
    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }
};
