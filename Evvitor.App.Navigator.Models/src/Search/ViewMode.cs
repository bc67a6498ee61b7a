namespace Evvitor.App.Navigator.Models.Search;

public enum ViewMode {
    /// <summary>
    /// Implicit values, so Viewer is zero and adding members in between shifts the numbers.
    /// </summary>
    Viewer,
    Editor,
    Any,
    /// <summary>
    /// The Navigator's modes: Default is the viewer's; the others search one version or the
    /// release and version histories.
    /// </summary>
    Single = Any + 1,
    ReleaseHistory,
    VersionHistory,
    Default = Viewer,
}
