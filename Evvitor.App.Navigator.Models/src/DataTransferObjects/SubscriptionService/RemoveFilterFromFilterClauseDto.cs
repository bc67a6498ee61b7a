namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// Contains the data for removing a filter from a filter clause.
/// </summary>
/// <param name="FilterClauseIndex">The index of the filter clause.</param>
/// <param name="FilterIndex">The index of the filter within the filter clause.</param>
public record RemoveFilterFromFilterClauseDto(int FilterClauseIndex, int FilterIndex);
