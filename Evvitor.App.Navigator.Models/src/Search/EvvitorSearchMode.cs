namespace Evvitor.App.Navigator.Models.Search;

/// <summary>
/// Defines the search mode
/// </summary>
public enum EvvitorSearchMode
{
    /// <summary>
    /// Search in all Elements
    /// </summary>
    Any = 0,
    /// <summary>
    /// Search only in Elements with matching EvvitorRepresentation
    /// </summary>
    All = 1
}
