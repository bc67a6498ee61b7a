/*
 * Record carrying the identifier of the subscription group to select.
 */
namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;

public record SetSelectedSubscriptionGroupIdAction(string SubscriptionGroupId);
