namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Reset filter args action
    /// </summary>
    public record ResetDetailModalFilterArgsAction;
}
