using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using System;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions
{
    /// <summary>
    /// Set detail modal callback action.
    /// </summary>
    /// <param name="OnElementSelected">Callback method</param>
    public record SetDetailsModalCallbackAction(Action<IDetailElement>? OnElementSelected);
}
