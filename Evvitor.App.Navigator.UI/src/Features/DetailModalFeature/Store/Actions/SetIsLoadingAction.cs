using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Set loading state action
    /// </summary>
    /// <param name="IsLoading">Loading state</param>
    public record SetIsLoadingAction(bool IsLoading) : LoadingActionBase(IsLoading);
}
