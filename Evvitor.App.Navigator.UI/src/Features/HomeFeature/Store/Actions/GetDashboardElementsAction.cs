/*
 * Action carrying dashboard search arguments, used to request dashboard elements.
 */
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Store.Actions;

public record GetDashboardElementsAction(DashboardSearchArgs SearchArgs);
