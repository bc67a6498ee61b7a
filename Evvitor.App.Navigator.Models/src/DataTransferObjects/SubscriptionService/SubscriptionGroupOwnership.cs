namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// Specifies the kinds of ownership of a <see cref="SubscriptionGroupDto"/>.
/// </summary>
public enum SubscriptionGroupOwnership
{
    /// <summary>
    /// All is zero, so an unset filter covers every kind of ownership.
    /// </summary>
    All = 0,
    Owned = 1,
    Shared = 2,
    Invited = 3,
    Subscriber = 4,
    User = 5,
}
