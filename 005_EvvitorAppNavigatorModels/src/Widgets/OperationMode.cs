namespace Evvitor.App.Navigator.Models.Widgets;

public enum OperationMode
{
    /// <summary>
    /// Viewer is zero and the default; the numbers follow the declaration order.
    /// </summary>
    Viewer,
    User,
    Base
}
