namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

using System.Collections.Immutable;

/// <summary>
/// Element properties for quick links widgets.
/// </summary>
public record QuickLinkElement
{
	/// <summary>
	/// Gets or inits the icon.
	/// </summary>
	public string Icon { get; init; } = string.Empty;

	/// <summary>
	/// Gets or inits the titles in different languages.
	/// </summary>
	public ImmutableDictionary<int, string> Titles { get; init; } = ImmutableDictionary<int, string>.Empty;

	/// <summary>
	/// Gets or inits the URLs in different languages.
	/// </summary>
	public ImmutableDictionary<int, string> Urls { get; init; } = ImmutableDictionary<int, string>.Empty;
}
