using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using System;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Set detail modal settings action
    /// </summary>
    /// <param name="DetailModalSettings">Object to settings</param>
    public record SetDetailModalSettingsAction(DetailModalSettings DetailModalSettings);

}
