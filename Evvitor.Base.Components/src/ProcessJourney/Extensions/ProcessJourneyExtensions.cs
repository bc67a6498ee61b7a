using Microsoft.Extensions.DependencyInjection;
using Evvitor.Base.Components.ProcessJourney.GroupingFactories;
using Evvitor.Base.Components.ProcessJourney.Services;
using Evvitor.Base.Components.ViewConfiguration.Extensions;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

namespace Evvitor.Base.Components.ProcessJourney.Extensions;

public static class ProcessJourneyExtensions
{
    /// <summary>
    /// Registers all required view configuration related services for dependency injection.
    /// </summary>
    /// <param name="services">Application service container.</param>
    /// <returns>Reference to service container.</returns>
    public static IServiceCollection ConfigureProcessJourneyComponents(this IServiceCollection services)
    {
        // Scoped, so in Blazor Server each circuit gets its own order service.
        services.AddScoped<IViewGroupingOrderService, ViewGroupingOrderService>();
        return services.ConfigureViewConfigurationComponents(o =>
        {
            // Both factories are created once and shared; they hold no per-request state, only
            // fixed name and type constants.
            o.AddGroupingFactories(
                new RoleGroupingFactory(),
                new TaskGroupingFactory()
            );
        });
    }
}
