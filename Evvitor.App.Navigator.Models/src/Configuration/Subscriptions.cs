using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.Configuration;

/// <summary>
/// The filter set defaults to empty, never null, so a missing setting leaves no element types to
/// filter by.
/// </summary>
public record Subscriptions
{
    /// <summary>
    /// An enumerable of possible element types in the subscription filter
    /// </summary>
    public ImmutableHashSet<string> FilterElementTypes { get; init; } = [];
}
