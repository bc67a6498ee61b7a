/*
 * Action record that carries one graphic element for GraphicReducers to add to the element cache.
 */
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Store.Actions;

public record AddGraphicElementToCacheAction(GraphicElement Element);
