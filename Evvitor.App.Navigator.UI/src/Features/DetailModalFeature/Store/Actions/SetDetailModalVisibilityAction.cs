namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Set detail modal visibility action
    /// </summary>
    /// <param name="IsVisible">Show element.</param>
    public record SetDetailModalVisibilityAction(bool IsVisible);
}
