/*
 * Describes one subscription group: its id, titles, ownership and sharing flags, owner and user
 * ids, a subscription count, a collection of subscriptions and filter clauses held as lists of
 * Guid lists.
 */
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

public record SubscriptionGroupDto
{
    /// <summary>
    /// Defaults to an empty outer list, so it is never null unless explicitly set.
    /// </summary>
    public ImmutableList<ImmutableList<Guid>> FilterClauses { get; init; } =
        ImmutableList<ImmutableList<Guid>>.Empty;

    public string Id { get; init; } = string.Empty;
    public ValueCollection<SubscriptionDto> Subscriptions { get; init; } = new();
    /// <summary>
    /// Nothing here keeps this in step with Subscriptions.TotalCount or Subscriptions.Values.Count.
    /// </summary>
    public int SubscriptionCount { get; init; }
    public ImmutableDictionary<string, string> Titles { get; init; } = ImmutableDictionary<string, string>.Empty;
    public bool IsOwned { get; init; }
    public bool IsShared { get; init; }
    public bool IsInvited { get; init; }
    public bool IsDefault { get; init; }
    public ImmutableList<string> OwnerIds { get; init; } = ImmutableList<string>.Empty;
    public ImmutableList<string> UserIds { get; init; } = ImmutableList<string>.Empty;
    /// <summary>
    /// The only member with a public setter. Record equality compares these ImmutableList and
    /// ImmutableDictionary members by reference, not by contents.
    /// </summary>
    public SubscriptionGroupType Type { get; set; }
}
