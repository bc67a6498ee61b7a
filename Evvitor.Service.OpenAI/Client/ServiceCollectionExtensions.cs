using Evvitor.Service.OpenAI.Client.Messaging;
using Microsoft.Extensions.DependencyInjection;

namespace Evvitor.Service.OpenAI.Client;

/// <summary>
/// Registers the chat client.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers <see cref="IChatClientV2"/> as a typed HttpClient whose routes lie under
    /// <paramref name="url"/>, e.g. <c>https://host/api/openai</c>.
    /// </summary>
    public static IServiceCollection AddOpenAIChatClientV2(this IServiceCollection services, string url)
    {
        services.AddHttpClient<IChatClientV2, ChatClientV2>(client =>
            client.BaseAddress = new Uri(url.TrimEnd('/') + "/"));
        return services;
    }
}
