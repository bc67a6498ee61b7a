/*
 * Action that stores one facet's fetched element collection in the home page state.
 */
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Store.Actions;

public record SetDashboardElementsAction(string FacetId, ElementCollection Elements);
