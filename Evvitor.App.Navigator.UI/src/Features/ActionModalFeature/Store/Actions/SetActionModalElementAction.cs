/*
 * Action carrying the element that the reducer copies into modal state.
 */
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;

public record SetActionModalElementAction(UiElement Element);
