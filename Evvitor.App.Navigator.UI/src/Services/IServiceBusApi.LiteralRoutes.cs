/*
 * Refit client that posts a request payload to the service bus route and passes
 * sendMailFromNavigator as a query string flag.
 */
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

namespace Evvitor.App.Navigator.UI.Services;

public interface IServiceBusApi
{
    [Post("/api/servicebus")]
    Task<IApiResponse> SendRequest(RequestDto payload, [Query("sendMailFromNavigator")] bool sendMailFromNavigator);
}
