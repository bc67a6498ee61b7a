/*
 * Parameterless action record that carries no data, used only as a signal.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record ClearAllStatesAction;
