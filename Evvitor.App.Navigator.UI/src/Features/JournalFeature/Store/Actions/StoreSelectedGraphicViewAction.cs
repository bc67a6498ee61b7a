/*
 * Action record carrying the chosen graphic view kind as its single value.
 */
namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;


using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record StoreSelectedGraphicViewAction(JournalGraphicKind SelectedGraphicView)
{
}
