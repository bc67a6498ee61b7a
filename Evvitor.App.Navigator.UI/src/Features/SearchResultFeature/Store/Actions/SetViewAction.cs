/*
 * Immutable message carrying one View value; equality compares that value.
 */
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SetViewAction(View View);
