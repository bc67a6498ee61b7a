namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

/// <summary>
/// Marks a widget's configuration record, so that the widget service, its API and the widget
/// components take only widget configurations as their type argument.
/// </summary>
public interface IWidgetConfiguration
{
}
