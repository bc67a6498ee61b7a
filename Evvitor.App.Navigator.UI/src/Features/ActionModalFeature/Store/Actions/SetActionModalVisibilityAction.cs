/*
 * Action carrying the visibility flag that the reducer copies into modal state.
 */
namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;

public record SetActionModalVisibilityAction(bool IsVisible);
