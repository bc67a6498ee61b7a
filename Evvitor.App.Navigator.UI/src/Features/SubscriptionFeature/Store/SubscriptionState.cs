/*
 * Immutable Fluxor feature state for subscriptions, registered under its own type name. The
 * constructor seeds DynamicGroupFilterTypes with an empty array because a default ImmutableArray
 * throws when enumerated.
 */
using System.Collections.Immutable;
using Fluxor;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;

[FeatureState(Name = nameof(SubscriptionState))]
public record SubscriptionState
{
    public SubscriptionState()
    {
        DynamicGroupFilterTypes = ImmutableArray<ConsolidatedType>.Empty;
    }

    public bool IsVisible { get; init; }
    public SubscriptionElement Element { get; init; }
    public ImmutableArray<ConsolidatedType> DynamicGroupFilterTypes { get; init; }
    public string SelectedSubscriptionGroupId { get; init; }
    public SubscriptionGroup DefaultSubscriptionGroup { get; init; }
}
