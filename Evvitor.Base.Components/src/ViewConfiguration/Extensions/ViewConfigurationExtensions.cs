using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Evvitor.Abstractions.Skills.ViewManager;
using Evvitor.Base.Components.ViewConfiguration.Services;

namespace Evvitor.Base.Components.ViewConfiguration.Extensions;

/// <summary>
/// Registers the view configuration services.
/// </summary>
public static class ViewConfigurationExtensions
{
    public static IServiceCollection ConfigureViewConfigurationComponents(this IServiceCollection services, Action<ViewConfigurationOptions> configure)
    {
        services.TryAddScoped<IViewConfigurationService, ViewConfigurationService>();
        return services.Configure(configure);
    }

    /// <summary>
    /// Registers the <see cref="IViewManager"/> that reads the search service's standard view when
    /// an element type has no custom one.
    /// </summary>
    public static IServiceCollection AddViewConfigurationFallback(this IServiceCollection services)
        => services.AddScoped<IViewManager, ViewConfigurationFallback>();

    /// <summary>
    /// As <see cref="AddViewConfigurationFallback(IServiceCollection)"/>, under the service key <paramref name="name"/>.
    /// </summary>
    public static IServiceCollection AddViewConfigurationFallback(this IServiceCollection services, string name)
        => services.AddKeyedScoped<IViewManager, ViewConfigurationFallback>(name);
}
