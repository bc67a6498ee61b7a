/*
 * Parameterless message record, so any two instances compare equal by value.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record LoadSettingsAction();
