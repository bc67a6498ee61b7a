/*
 * Action that carries a search term for finding users.
 */
namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SearchUserAction(string SearchTerm);
