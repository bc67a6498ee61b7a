// Stand-in for Ljbc1994.Blazor.IntersectionObserver: the service registration.
using Microsoft.Extensions.DependencyInjection;

namespace Ljbc1994.Blazor.IntersectionObserver;

/// <summary>Registers the service that <see cref="IntersectionObserve"/> observes its element through.</summary>
public static class IntersectionObserverServiceCollectionExtensions
{
    public static IServiceCollection AddIntersectionObserver(this IServiceCollection services) =>
        services.AddScoped<IntersectionObserverService>();
}
