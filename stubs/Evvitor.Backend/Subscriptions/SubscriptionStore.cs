// Part of the backend stand-in (stubs/Evvitor.Backend): the subscription groups and each user's pinned groups, in memory.
using System.Collections.Concurrent;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

namespace Evvitor.Backend.Subscriptions;

/// <summary>
/// The subscription groups of the seed's storage and the groups each user pinned. A group belongs to its owners and
/// is shared with its users; what a user sees of it (owned, shared, invited, pinned) is read from the user's side.
/// </summary>
public sealed class SubscriptionStore
{
    private readonly object _lock = new();
    private readonly Dictionary<Guid, Group> _groups = [];
    private readonly ConcurrentDictionary<string, List<Guid>> _pins = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Runs <paramref name="work"/> under the store's lock, so a read never sees half a change.</summary>
    public T Locked<T>(Func<Dictionary<Guid, Group>, T> work)
    {
        lock (_lock)
        {
            return work(_groups);
        }
    }

    /// <summary>The ids of the groups the user pinned, in the order pinned.</summary>
    public List<Guid> Pins(string userId) => _pins.GetOrAdd(userId, _ => []);

    /// <summary>One subscription group: titles per culture, owners and users (user ids), elements (container ids) and filter clauses.</summary>
    public sealed class Group
    {
        public Guid Id { get; init; } = Guid.NewGuid();

        public SubscriptionGroupType Type { get; init; }

        public Dictionary<string, string> Titles { get; set; } = [];

        public List<string> OwnerIds { get; } = [];

        public List<string> UserIds { get; } = [];

        public List<Guid> ElementIds { get; } = [];

        public List<List<Guid>> FilterClauses { get; set; } = [];

        public bool IsOwnedBy(string userId) => OwnerIds.Contains(userId, StringComparer.OrdinalIgnoreCase);

        public bool IsVisibleTo(string userId) => IsOwnedBy(userId) || UserIds.Contains(userId, StringComparer.OrdinalIgnoreCase);
    }
}
