/*
 * Fluxor reducers for the action modal. Each builds a new state record, using a with-copy for the
 * setter actions so that only the field carried by the action changes and the other field keeps
 * its value.
 */
using Fluxor;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store;

public static class ActionModalReducers
{
    [ReducerMethod]
    public static ActionModalState OnSetActionModalElementAction(ActionModalState state,
        SetActionModalElementAction action)
        => state with { Element = action.Element };

    [ReducerMethod]
    public static ActionModalState OnSetAddActionModalVisibilityAction(ActionModalState state,
        SetActionModalVisibilityAction action)
        => state with { IsVisible = action.IsVisible };

    /// <summary>
    /// ClearAllStatesAction throws away the current state and returns a fresh record with every
    /// property at its default.
    /// </summary>
    [ReducerMethod]
    public static ActionModalState ResetState(ActionModalState state, ClearAllStatesAction action)
        => new();
}
