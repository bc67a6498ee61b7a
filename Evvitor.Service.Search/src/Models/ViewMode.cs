namespace Evvitor.Service.Search.Models;

/// <summary>
/// Numeric values are explicit, so the numbers stay fixed if members are reordered.
/// </summary>
public enum ViewMode
{
    Viewer = 0,
    Editor = 1,
    Any = 2,
    /// <summary>
    /// Every released version of an element.
    /// </summary>
    ReleaseHistory = 3,
}
