using Microsoft.Extensions.DependencyInjection;
using Evvitor.Base.Components.ToolTip.Services;

namespace Evvitor.Base.Components.ToolTip;

/// <summary>
/// Registers the services behind <see cref="PopperTooltip"/> and <see cref="Dropdown"/>.
/// </summary>
public static class ToolTipExtensions
{
    public static IServiceCollection ConfigureToolTipComponents(this IServiceCollection services)
    {
        services.AddScoped<IJSService, JSService>();
        services.AddScoped<IPopperService, PopperService>();
        return services;
    }
}
