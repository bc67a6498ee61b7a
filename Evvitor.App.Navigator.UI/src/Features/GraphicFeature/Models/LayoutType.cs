/*
 * Immutable record pairing an optional layout name with an optional orientation.
 */
namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

public record LayoutType
{
    public string? Name { get; init; }

    public string? Orientation { get; init; }
}
