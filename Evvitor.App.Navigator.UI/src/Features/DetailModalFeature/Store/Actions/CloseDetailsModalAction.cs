/*
 * Action whose reducer replaces the detail modal state with defaults.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;

public record CloseDetailsModalAction;
