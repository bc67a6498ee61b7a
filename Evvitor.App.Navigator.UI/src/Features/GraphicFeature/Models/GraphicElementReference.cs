/*
 * Mutable record naming a graphic element by container, name and version, with a sort position.
 */
namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

public record GraphicElementReference
{
    public string? ContainerId { get; set; }

    public string? Name { get; set; }

    public int Sorting { get; set; }

    public string? VersionId { get; set; }
}
