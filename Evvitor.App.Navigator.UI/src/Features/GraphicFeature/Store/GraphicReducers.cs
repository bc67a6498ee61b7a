/*
 * Fluxor reducers over GraphicState's element cache. Adding stores an element under its ElementId
 * unless that id is already cached. The cache-clear action resets the dictionary to empty, and the
 * global clear-all action replaces the whole state with a fresh default.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store.Actions;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Store
{
    public static class GraphicReducers
    {
        [ReducerMethod]
        public static GraphicState OnAddGraphicElementToCacheAction(GraphicState state,
            AddGraphicElementToCacheAction action)
        {
            // A duplicate id keeps the element already cached and returns the same state instance.
            // Without this check, ImmutableDictionary.Add would throw for an existing key that
            // holds a different element.
            if (!state.CachedElements.ContainsKey(action.Element.ElementId))
            {
                state = state with { CachedElements = state.CachedElements.Add(action.Element.ElementId, action.Element) };
            }

            return state;
        }

        [ReducerMethod]
        public static GraphicState OnClearGraphicCacheAction(GraphicState state, ClearGraphicCacheAction action)
        {
            return state with { CachedElements = ImmutableDictionary<Guid, GraphicElement>.Empty };
        }

        [ReducerMethod]
        public static GraphicState ResetState(GraphicState state, ClearAllStatesAction action) => new();
    }
}
