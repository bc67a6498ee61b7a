/*
 * Live data for graphic elements: fetches it within a date range, counts elements that have live
 * data, and loads live data using user and live data info from Fluxor global state selections.
 */
using Fluxor;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

namespace Evvitor.App.Navigator.UI.Services;

public interface ILiveDataService
{
    /// <summary>
    /// When omitted, both dates are default(DateTime), which is DateTime.MinValue.
    /// </summary>
    Task<List<LiveDataDto>> GetLiveDataInSpecificDateRange(Guid elementId, DateTime startDate = default,
        DateTime endDate = default);

    Task<int> GetNumberOfElementsWithLiveData(Guid elementId);

    Task<string> LoadLiveData(Guid elementId, LiveDataInfoForElement liveDataInfoForElement,
        IStateSelection<GlobalState, UserDto> userInfoState, IStateSelection<GlobalState, LiveDataInfo> liveDataInfoState);
}
