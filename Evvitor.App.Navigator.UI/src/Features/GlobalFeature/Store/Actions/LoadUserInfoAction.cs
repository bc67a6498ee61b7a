/*
 * Message record with no payload, so all instances are value-equal.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record LoadUserInfoAction();
