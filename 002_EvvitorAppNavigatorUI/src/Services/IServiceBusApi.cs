#nullable disable
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;
using Evvitor.App.Navigator.UI.Pages;

using System.Net.Http.Json;

namespace Evvitor.App.Navigator.UI.Services;

/// <summary>
/// Refit interface that sends service requests.
/// </summary>
public interface IServiceBusApi
{ 
    /// <summary>
    /// The non-generic IApiResponse means no body is read back; sendMailFromNavigator travels in
    /// the query string.
    /// </summary>
    [Post(Urls.ServiceBus)]
    Task<IApiResponse> SendRequest([Body] RequestDto payload, [Query]bool sendMailFromNavigator);
}
