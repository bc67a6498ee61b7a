/*
 * Browser interop: reads the browser language and scrolls the element with a given id into view.
 */
namespace Evvitor.App.Navigator.UI.Services;

public interface IJSService
{
    Task<string> GetBrowserLanguage();
    Task ScrollIntoView(string elementId);
}
