namespace Evvitor.App.Navigator.UI.Services;

public interface IFavoriteService
{
    /// <summary>
    /// Gets the URL for adding an element to favorites
    /// </summary>
    string GetAddElementUrl(Guid elementId);

    /// <summary>
    /// Gets the base URL for navigation
    /// </summary>
    string GetBaseUrl();

    /// <summary>
    /// Gets the URL for the flyout menu
    /// </summary>
    string GetFlyoutUrl();

    /// <summary>
    /// Checks if the favorite service is enabled
    /// </summary>
    bool IsEnabled();
}
