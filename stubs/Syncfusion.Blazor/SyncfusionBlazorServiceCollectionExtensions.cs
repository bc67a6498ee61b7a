// Stand-in for Syncfusion.Blazor: the service registration, with the licence check in force.
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Licensing;

namespace Syncfusion.Blazor;

/// <summary>
/// The Syncfusion registration the app calls at start. The components need no services; it runs
/// the licence check, which never passes, and says so on the console.
/// </summary>
public static class SyncfusionBlazorServiceCollectionExtensions
{
    public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services)
    {
        if (!SyncfusionLicenseProvider.IsLicensed())
        {
            Console.WriteLine("Syncfusion: no valid licence key is registered; the components run unlicensed.");
        }

        return services;
    }
}
