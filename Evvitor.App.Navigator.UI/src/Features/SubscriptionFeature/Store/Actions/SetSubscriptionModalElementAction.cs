/*
 * Record carrying the subscription element to show in the subscription modal.
 */
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;

public record SetSubscriptionModalElementAction(SubscriptionElement Element);
