namespace Evvitor.App.Navigator.Models.Widgets;

public enum OperationMode
{
    /// <summary>
    /// Viewer is zero and the default; the numbers follow the declaration order.
    /// </summary>
    Viewer,
    User,
    Base,
    /// <summary>
    /// The Navigator's names: Default is the viewer's configuration, Editor and Edit the base one
    /// that an editor changes (WidgetService reads Editor as the base configuration).
    /// </summary>
    Default = Viewer,
    Editor = Base,
    Edit = Base,
    Temporary = Base + 1,
    Admin,
    EditMode,
    Split,
    Startpage
}
