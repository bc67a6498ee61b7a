/*
 * Generic result set in which TotalCount is set independently of Values.Count.
 */
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

public record ValueCollection<T>
{
    public int TotalCount { get; init; }
    public ImmutableList<T> Values { get; init; } = ImmutableList<T>.Empty;
}
