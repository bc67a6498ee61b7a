/*
 * Carries widget settings as plain data: integer-keyed text plus four flags that default to false.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

public record PersonalSettingsWidgetConfiguration : IWidgetConfiguration
{
    /// <summary>
    /// Text has no default, so it is null unless set at creation.
    /// </summary>
    public Dictionary<int, string> Text { get; init; }

    public bool DisableRoles { get; init; }

    public bool DisableOrgUnits { get; init; }

    public bool DisableLocations { get; init; }

    public bool DisableTags { get; init; }
}
