using System;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Select full detail element action
    /// </summary>
    /// <param name="ElementId">Id to element</param>
    public record SelectFullDetailElementAction(Guid ElementId, bool InvokeSetElementAcion = true);
}
