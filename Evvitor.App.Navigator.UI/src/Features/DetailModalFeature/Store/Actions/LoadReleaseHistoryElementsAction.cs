using System;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Load release history elements action
    /// </summary>
    /// <param name="ContainerId">Id to container</param>
    public record LoadReleaseHistoryElementsAction(Guid ContainerId);
}
