#nullable disable
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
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

    /// <summary>
    /// The actions of the storage that the user is assigned to or involved in, the sent requests among them.
    /// </summary>
    [Get(Urls.ServiceBus + "/actions")]
    Task<IApiResponse<List<UserAction>>> GetActions([Query] string companyId, [Query] string tenantId, [Query] Guid userId);
}
