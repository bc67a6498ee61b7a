/*
 * Action that carries the participants returned by the latest search.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SetAllLoadedAssigneesAction(List<UserRef> Assignees);
