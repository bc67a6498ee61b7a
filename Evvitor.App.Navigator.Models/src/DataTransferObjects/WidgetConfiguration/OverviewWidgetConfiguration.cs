namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

using System.Collections.Immutable;

/// <summary>
/// Widget configuration.
/// </summary>
public record OverviewWidgetConfiguration : IWidgetConfiguration
{
    /// <summary>
    /// Gets or inits a value indicating whether the widget is enabled.
    /// </summary>
    public bool IsEnabled { get; init; } = true;

    /// <summary>
    /// Gets or inits the titles in different languages.
    /// </summary>
    public ImmutableDictionary<int, string> Titles { get; init; } = ImmutableDictionary<int, string>.Empty;

    /// <summary>
    /// Gets or inits the descriptions in different languages.
    /// </summary>
    public ImmutableDictionary<int, string> Descriptions { get; init; } = ImmutableDictionary<int, string>.Empty;

    /// <summary>
    /// Gets or inits the areas that will be displayed.
    /// </summary>
    public ImmutableArray<string> Areas { get; init; } = ImmutableArray<string>.Empty;

    /// <summary>
    /// Gets or inits the order of the areas.
    /// </summary>
    public ImmutableArray<string> AreasOrder { get; init; } = ImmutableArray<string>.Empty;
}
