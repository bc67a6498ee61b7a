namespace Evvitor.App.Navigator.Models.Search;

public enum ViewMode {
    /// <summary>
    /// Implicit values, so Viewer is zero and adding members in between shifts the numbers.
    /// </summary>
    Viewer,
    Editor,
    Any,
}
