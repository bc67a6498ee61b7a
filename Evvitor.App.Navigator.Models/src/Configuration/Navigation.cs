using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.Configuration;

/// <summary>
/// Represents the configuration for the navigation bar.
/// </summary>
public record Navigation
{
    /// <summary>
    /// An enumerable of all journal entries that are denied. The journal entries will not get displayed,
    /// if any journal entries are found that match an entry in the denylist.
    /// </summary>
    public ImmutableHashSet<string> JournalDenyList { get; init; } = [];
    
    /// <summary>
    /// An enumerable of all request modal entries that are denied. The request modal entries will not get displayed,
    /// if any request modal entries are found that match an entry in the denylist.
    /// </summary>
    public ImmutableHashSet<string> RequestModalDenyList { get; init; } = [];

    /// <summary>
    /// An enumerable of all subscriptions modal entries that are denied. The subscriptions modal entries will not get displayed,
    /// if any subscriptions modal entries are found that match an entry in the denylist.
    /// </summary>
    public ImmutableHashSet<string> SubscriptionModalDenyList { get; init; } = [];
}
