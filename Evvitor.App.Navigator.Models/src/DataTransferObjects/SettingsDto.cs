/*
 * Init-only record holding two service base URLs, compared by value.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public record SettingsDto
{
    public Uri FavoritesServiceBaseUrl { get; init; }

    public Uri ActionCenterServiceBaseUrl { get; init; }
}
