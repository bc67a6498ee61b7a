namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

using System.Collections.Immutable;

/// <summary>
/// Widget configuration.
/// </summary>
public record SliderWidgetConfiguration : IWidgetConfiguration
{
	/// <summary>
	/// Gets or inits a value indicating whether the widget is enabled.
	/// </summary>
	public bool IsEnabled { get; init; } = true;

	/// <summary>
	/// Gets or inits the slider elements.
	/// </summary>
	public ImmutableArray<SliderWidgetElement> Elements { get; init; } = ImmutableArray.Create<SliderWidgetElement>();
}
