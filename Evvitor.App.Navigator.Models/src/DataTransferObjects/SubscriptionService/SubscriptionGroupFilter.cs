/*
 * Holds criteria for selecting subscription groups. The parameterless constructor starts with
 * empty ownership and type lists, while the second constructor seeds each list with exactly one
 * value.
 */
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

public record SubscriptionGroupFilter
{
    public SubscriptionGroupFilter()
    {
        InviteeIds = null;
        Ownerships = ImmutableList.Create<SubscriptionGroupOwnership>();
        SearchText = null;
        Types = ImmutableList.Create<SubscriptionGroupType>();
    }

    /// <summary>
    /// InviteeIds and SearchText stay null here, the same as with the parameterless constructor.
    /// </summary>
    public SubscriptionGroupFilter(SubscriptionGroupOwnership ownership, SubscriptionGroupType type)
    {
        Ownerships = ImmutableList.Create(ownership);
        Types = ImmutableList.Create(type);
    }

    /// <summary>
    /// A null list and an empty list are distinct values for record equality.
    /// </summary>
    public ImmutableList<string>? InviteeIds { get; init; }
    public ImmutableList<SubscriptionGroupOwnership> Ownerships { get; init; }
    public string? SearchText { get; init; }
    public ImmutableList<SubscriptionGroupType> Types { get; init; }
}
