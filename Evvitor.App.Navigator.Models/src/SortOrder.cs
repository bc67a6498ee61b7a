namespace Evvitor.App.Navigator.Models;

/// <summary>
/// Defines that ways that the <see cref="Evvitor.App.Navigator.Models.SortOrder" /> can force.
/// </summary>
public enum SortOrder
{
    /// <summary>
    /// Ascending is zero and the default. This type shares its name with the SubscriptionService
    /// enum.
    /// </summary>
    Ascending = 0,
    Descending = 1,
    /// <summary>
    /// The Navigator's default order: ascending.
    /// </summary>
    Default = Ascending
}
