using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using System;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Open the detail modal and select an existing element
    /// </summary>
    /// <param name="ElementId">Element to select</param>
    public record OpenDetailModalAction(
        Guid ElementId, 
        ICollection<IDetailElement>? AvailableElements = null, 
        Action<IDetailElement>? SetElementAction = null,
        DetailModalSettings? DetailModalSettings = null);
}
