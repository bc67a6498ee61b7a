/*
 * Display modes for search results. List is the zero member and therefore the default.
 */
namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

public enum View
{
    List,
    Grid
}
