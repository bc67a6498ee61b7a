/*
 * Immutable record carrying search parameters, equal when those parameters are equal.
 */
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SearchElementsAction(SearchParameters SearchParameters);
