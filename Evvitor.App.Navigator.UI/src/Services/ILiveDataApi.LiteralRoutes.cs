/*
 * Refit client that posts a live data request for an instance, sends the storage id in the
 * storage-id header, and returns a list of live data.
 */
using Refit;
using Evvitor.App.Navigator.Models.Graphic;

namespace Evvitor.App.Navigator.UI.Services;

public interface ILiveDataApi
{
    [Post("/api/liveData/{instanceId}")]
    Task<IApiResponse<List<LiveDataDto>>> GetKPIInfo(
        string instanceId,
        LiveDataRequestBody liveDataRequestBody,
        [Header("storage-id")] string storageId);
}
