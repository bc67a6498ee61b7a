namespace Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;

/// <summary>
/// How many entries a data provider hands out; a negative count means all of them.
/// </summary>
public record DataProviderConfiguration(int MaxItems)
{
    public static DataProviderConfiguration Default { get; } = new(-1);
}
