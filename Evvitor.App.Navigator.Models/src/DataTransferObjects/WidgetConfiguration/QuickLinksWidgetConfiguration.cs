namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

using System.Collections.Immutable;

/// <summary>
/// Widget configuration.
/// </summary>
public record QuickLinksWidgetConfiguration : IWidgetConfiguration
{
	/// <summary>
	/// Gets or inits a value indicating whether the widget is enabled.
	/// </summary>
	public bool IsEnabled { get; init; } = true;

	/// <summary>
	/// Gets or inits the list of elements.
	/// </summary>
	public ImmutableArray<QuickLinkElement> Elements { get; init; } = ImmutableArray.Create<QuickLinkElement>();
}
