/*
 * Pure Fluxor reducers that copy each action's payload into a new SubscriptionState through record
 * with-expressions, leaving other properties untouched. ClearAllStatesAction discards everything
 * by returning a freshly constructed state.
 */
using Fluxor;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using System.Collections.Immutable;
using System.Linq;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;

public class SubscriptionReducers
{
    [ReducerMethod]
    public static SubscriptionState OnSetAddSubscriptionModalVisibilityAction(SubscriptionState state,
        SetAddSubscriptionModalVisibilityAction action)
    {
        return state with { IsVisible = action.IsVisible };
    }

    [ReducerMethod]
    public static SubscriptionState OnSetDynamicGroupFilterTypesAction(SubscriptionState state,
        SetDynamicGroupFilterTypesAction action)
    {
        // Sorts by Name whatever the incoming order, and materialises the sequence here, so a
        // lazily built query from the effect is enumerated at this point.
        return state with { DynamicGroupFilterTypes = action.Types.OrderBy(x => x.Name).ToImmutableArray() };
    }

    [ReducerMethod]
    public static SubscriptionState OnSetSelectedSubscriptionGroupIdAction(SubscriptionState state,
        SetSelectedSubscriptionGroupIdAction action)
    {
        return state with { SelectedSubscriptionGroupId = action.SubscriptionGroupId };
    }

    [ReducerMethod]
    public static SubscriptionState OnSetSubscriptionModalElementAction(SubscriptionState state,
        SetSubscriptionModalElementAction action)
    {
        return state with { Element = action.Element };
    }

    [ReducerMethod]
    public static SubscriptionState ResetState(SubscriptionState state, ClearAllStatesAction action)
    {
        // The constructor is used instead of default, so DynamicGroupFilterTypes is again an empty
        // array that can be enumerated.
        return new SubscriptionState();
    }
}
