/*
 * Fluxor reducers that build each new JournalState by copying the current record with one field
 * changed, or by building a fresh record when all states are cleared.
 */
using System.Collections.Immutable;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Store;

public static class JournalReducers
{
    [ReducerMethod]
    public static JournalState OnSetRelationsAttachmentsAction(
    JournalState state,
    SetRelationsAttachmentsAction action)
    {
        // ToImmutableList copies the incoming links, so the stored state does not follow later
        // additions to the list the effect keeps filling.
        return state with { ContentLinks = action.LinksElements.ToImmutableList() };
    }

    [ReducerMethod]
    public static JournalState OnStoreSelectedGrahpicViewAction(
        JournalState state,
        StoreSelectedGraphicViewAction action)
    {
        return state with { SelectedGraphicView = action.SelectedGraphicView };
    }

    [ReducerMethod]
    public static JournalState ResetState(JournalState state, ClearAllStatesAction action)
    {
        // Ignores the current state, so the graphic view goes back to its default and the link
        // list is empty.
        return new JournalState();
    }
}
