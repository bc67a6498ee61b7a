/*
 * Record carrying the consolidated types to use for dynamic group filtering.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;

public record SetDynamicGroupFilterTypesAction(IEnumerable<ConsolidatedType> Types);
