namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// Specifies the types of SubscriptionGroups.
/// </summary>
public enum SubscriptionGroupType
{
    /// <summary>
    /// Default is zero, so groups without a type are treated as Default.
    /// </summary>
    Default = 0,
    Dynamic = 1,
    Static = 2,
    Named = 3,
    Global = 4,
    ElementGroup = 5,
    Title = 6,
}
