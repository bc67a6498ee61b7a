using Microsoft.Extensions.DependencyInjection;
using Evvitor.Service.Profile.Client.ProfileClient;
using Evvitor.Service.Profile.Client.Services;

namespace Evvitor.Service.Profile.Client;

/// <summary>
/// Registers the profile service's client.
/// </summary>
public static class ProfileClientExtensions
{
    /// <summary>
    /// Registers <see cref="IProfileClient"/> as a typed HttpClient (built anew on each resolution) on
    /// <paramref name="baseUrl"/>, each call passing through <typeparamref name="THandler"/>, which the
    /// caller registers; and <see cref="IMimeTypeService"/>, the logo types the service takes.
    /// </summary>
    public static IServiceCollection AddTransientProfileClient<THandler>(this IServiceCollection services, string baseUrl)
        where THandler : DelegatingHandler
    {
        // The trailing slash keeps the base's last segment ("profile") when the relative routes are joined.
        services.AddHttpClient<IProfileClient, ProfileServiceClient>(client => client.BaseAddress = new Uri(baseUrl.TrimEnd('/') + "/"))
            .AddHttpMessageHandler<THandler>();
        return services.AddTransient<IMimeTypeService, MimeTypeService>();
    }
}
