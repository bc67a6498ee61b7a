/*
 * Tracks pending additions and removals of users as an immutable pair of lists, and each operation
 * returns a new copy. Adding a user whose removal is pending, or removing one whose addition is
 * pending, cancels the earlier entry instead of recording both.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
public record UserGroupAffiliationChanges
{
    public ImmutableList<User> NewlyAddedUsers { get; init; } = ImmutableList<User>.Empty;
    public ImmutableList<string> RemovedUserIds { get; init; } = ImmutableList<string>.Empty;

    /// <summary>
    /// Example: with RemovedUserIds ["a"], adding users with Ids "a" and "b" appends only "b" to
    /// NewlyAddedUsers and leaves RemovedUserIds empty.
    /// </summary>
    public UserGroupAffiliationChanges AddUsers(IEnumerable<User> users)
    {
        var doubleEntries = users.Where(x => this.RemovedUserIds.Exists(y => y == x.Id));
        users = users.Where(x => !doubleEntries.Contains(x));

        return this with
        {
            NewlyAddedUsers = this.NewlyAddedUsers.AddRange(users),
            RemovedUserIds = this.RemovedUserIds.Where(x => !doubleEntries.Any(y => y.Id == x)).ToImmutableList()
        };
    }

    /// <summary>
    /// IsAdded matches by record equality on every User property, while IsRemoved matches by Id
    /// alone.
    /// </summary>
    public bool IsAdded(User user) => this.NewlyAddedUsers.Contains(user);
    public bool IsRemoved(User user) => this.RemovedUserIds.Contains(user.Id);
    /// <summary>
    /// This mirrors AddUsers. An Id already in NewlyAddedUsers drops that user from it instead of
    /// being listed as removed.
    /// </summary>
    public UserGroupAffiliationChanges RemoveUsers(IEnumerable<string> users)
    {
        var doubleEntries = users.Where(x => this.NewlyAddedUsers.Exists(y => y.Id == x));
        users = users.Where(x => !doubleEntries.Contains(x));

        return this with
        {
            RemovedUserIds = this.RemovedUserIds.AddRange(users),
            NewlyAddedUsers = this.NewlyAddedUsers.Where(x => !doubleEntries.Any(y => y == x.Id)).ToImmutableList()
        };
    }
}
