/*
 * An empty record whose type alone is the message when dispatched.
 */
namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Store.Actions;

public record ShowSelectTasksModalAction();
