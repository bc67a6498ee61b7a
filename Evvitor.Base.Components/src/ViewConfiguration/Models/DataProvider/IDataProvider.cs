namespace Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;

/// <summary>
/// The data of one rendered property: how many entries it holds and how many it hands out.
/// </summary>
public interface IDataProvider
{
    /// <summary>
    /// All entries the provider holds, whatever its configuration.
    /// </summary>
    int GetCount();

    /// <summary>
    /// Sets how many entries the provider hands out.
    /// </summary>
    void Configure(DataProviderConfiguration configuration);
}
