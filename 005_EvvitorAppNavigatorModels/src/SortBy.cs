namespace Evvitor.App.Navigator.Models;

/// <summary>
/// Defines that ways in which elements can be sorted.
/// </summary>
public enum SortBy
{
    /// <summary>
    /// Relevance is zero and so is the default. Keep the explicit values stable because they may be
    /// serialized.
    /// </summary>
    Relevance = 0,
    ValidFrom = 1,
    ReleasedOn = 2,
    ChangedOn = 3,
    Name = 4,
    ConsolidatedTypeName = 5
}
