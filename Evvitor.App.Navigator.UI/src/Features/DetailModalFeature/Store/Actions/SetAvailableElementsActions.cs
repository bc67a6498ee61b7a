using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Set available elements action
    /// </summary>
    /// <param name="AvailableElements">Collection to available elements</param>
    public record SetAvailableElementsActions(ICollection<IDetailElement> AvailableElements);
}
