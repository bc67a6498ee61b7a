/*
 * Data classes that identify a live data provider by its instance, KPI container, provider and
 * system container ids, plus a list wrapper.
 */
namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

public class LiveDataProviderInfo
{
    public string? InstanceId { get; set; }

    public string? KpiContainerId { get; set; }

    public string? LiveDataProviderId { get; set; }

    public string? SystemContainerId { get; set; }
}

public class LiveDataProviderInfos
{
    /// <summary>
    /// Has no initializer, so it stays null until it is assigned.
    /// </summary>
    public List<LiveDataProviderInfo> Values { get; set; }
}
