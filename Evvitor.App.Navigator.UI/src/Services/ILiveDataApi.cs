/*
 * Refit client contract that posts a live-data request for one graphic instance and returns a list
 * of live values.
 */
#nullable disable
using Refit;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Pages;

using System.Net.Http.Json;

namespace Evvitor.App.Navigator.UI.Services;

public interface ILiveDataApi
{
    /// <summary>
    /// Refit fills {instanceId} from the parameter of that name, serializes the request object as
    /// the body and puts storageId in the query string.
    /// </summary>
    [Post("/" + Urls.Graphics + "/{instanceId}/" + Urls.LiveData)]
    [Headers("Connection: keep-alive")]
    Task<IApiResponse<List<LiveDataDto>>> GetKPIInfo(string instanceId, [Body] LiveDataRequestBody liveDataRequestBody, [Query] string storageId);
}
