namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// Specifies the several ways that the <see cref="SubscriptionGroupDto"/> can be sorted.
/// </summary>
public enum SortOrder
{
    /// <summary>
    /// Each field is paired with an ascending value that is even and a descending value that is
    /// odd. For example ChangedOn gives 2 and 3. Add new pairs at the end.
    /// </summary>
    NameAscending = 0,
    NameDescending = 1,
    ChangedOnAscending = 2,
    ChangedOnDescending = 3,
    ReleasedOnAscending = 4,
    ReleasedOnDescending = 5,
    ValidFromAscending = 6,
    ValidFromDescending = 7,
    ConsolidatedTypeNameAscending = 8,
    ConsolidatedTypeNameDescending = 9,
}
