/*
 * Widget configuration record whose only setting, IsEnabled, defaults to true.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

public record EvaluationWidgetConfiguration : IWidgetConfiguration
{
    public bool IsEnabled { get; init; } = true;
}
