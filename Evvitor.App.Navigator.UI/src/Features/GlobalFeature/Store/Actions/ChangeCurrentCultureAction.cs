namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

/// <summary>
/// Action that is responsible for changing the culture in the application
/// </summary>
/// <param name="NewCultureLcid">New culture that should be applied</param>
public record ChangeCurrentCultureAction(int NewCultureLcid);
