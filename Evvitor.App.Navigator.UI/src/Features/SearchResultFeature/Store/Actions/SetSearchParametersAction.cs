/*
 * Immutable message wrapping a single SearchParameters value and nothing else.
 */
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SetSearchParametersAction(SearchParameters SearchParameters);
