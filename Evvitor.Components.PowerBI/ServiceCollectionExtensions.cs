namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Registration of the Power BI components.
/// </summary>
public static class PowerBIServiceCollectionExtensions
{
    /// <summary>
    /// Registers what the Power BI components need: since they only frame Power BI's embed URL and
    /// Power BI signs the user in within the frame, that is nothing.
    /// </summary>
    public static IServiceCollection ConfigurePowerBIComponents(this IServiceCollection services) => services;
}
