/*
 * Data providers for the detail modal: a non-generic base that is configured and counts entries,
 * and a typed variant that returns a value, each with an optional filter.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public interface IDetailDataProvider<out T> : IDetailDataProvider
{
    T GetValue(DetailModalFilterArgs? filter = null);
}

public interface IDetailDataProvider
{
    /// <summary>
    /// Returns the non-generic provider, so a caller that needs GetValue has to cast back to the
    /// typed interface.
    /// </summary>
    IDetailDataProvider Configure(DataProviderConfiguration configuration);
    int GetCount(DetailModalFilterArgs? filter = null);
}
