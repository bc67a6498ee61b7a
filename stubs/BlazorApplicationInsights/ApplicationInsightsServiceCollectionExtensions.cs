// Stand-in for BlazorApplicationInsights: telemetry is not collected or sent anywhere.
using Microsoft.Extensions.DependencyInjection;

namespace BlazorApplicationInsights;

/// <summary>
/// The Application Insights registration the app calls at start. The app injects none of its
/// services, so the stand-in registers nothing and no telemetry leaves the browser.
/// </summary>
public static class ApplicationInsightsServiceCollectionExtensions
{
    /// <summary>Returns the collection unchanged: there is no telemetry service to add.</summary>
    public static IServiceCollection AddBlazorApplicationInsights(this IServiceCollection services) => services;
}
