namespace Evvitor.App.Navigator.Models.Configuration;

/// <summary>
/// Contains configuration items.
/// </summary>
public record NavigationConfiguration
{
    /// <summary>
    /// Values that define the navigation configuration.
    /// </summary>
    public Navigation Navigation { get; init; }
}
