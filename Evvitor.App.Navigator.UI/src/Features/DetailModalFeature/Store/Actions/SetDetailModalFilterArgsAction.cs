using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using System;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Set detail modal filter args action
    /// </summary>
    /// <param name="CategoryName">Name of filter category</param>
    /// <param name="FilterArgs">Object to filter args</param>
    public record SetDetailModalFilterArgsAction(string CategoryName, DetailModalFilterArgs FilterArgs);

}
