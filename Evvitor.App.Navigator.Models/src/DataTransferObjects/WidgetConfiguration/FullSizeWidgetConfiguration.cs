/*
 * Widget configuration record enabled by default; ImageType and Element stay settable after
 * creation, while the other properties are init-only.
 */
using Evvitor.App.Navigator.Models.Widgets;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

public record FullSizeWidgetConfiguration : IWidgetConfiguration
{
    public bool IsEnabled { get; init; } = true;
    public bool IsRelatedToObject { get; init; }
    public Guid ContainerId { get; init; }

    public ImageType ImageType { get; set; }
    public ImageButtonElement Element { get; set; }
}
