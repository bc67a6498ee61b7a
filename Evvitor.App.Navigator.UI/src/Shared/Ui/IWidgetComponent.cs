namespace Evvitor.App.Navigator.UI.Shared.Ui;

/// <summary>
/// Marks a widget component of the dashboard; WidgetService finds the widgets, and with them
/// their editors, by this interface.
/// </summary>
public interface IWidgetComponent
{
}
