/*
 * Record carrying whether the add-subscription modal should be visible.
 */
namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;

public record SetAddSubscriptionModalVisibilityAction(bool IsVisible);
