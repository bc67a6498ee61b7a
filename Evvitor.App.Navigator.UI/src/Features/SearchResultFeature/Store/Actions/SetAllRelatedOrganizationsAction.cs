/*
 * Immutable message holding a list of organization references; the list itself stays mutable.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SetAllRelatedOrganizationsAction(List<ElementRef> Organizations);
