/*
 * Declares a memberless record, so only its type carries meaning.
 */
namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Store.Actions;

public record ClearGraphicCacheAction;
