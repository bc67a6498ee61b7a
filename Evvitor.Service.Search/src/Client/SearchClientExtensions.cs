/*
 * Registers the search client stack in a dependency injection container and adds a helper that
 * reads a storage's info document. Every AddSearchClient and AddTransientSearchClient overload
 * registers the same chain: a memory cache, a singleton CachingService, a singleton
 * ISearchApiFactory and a SearchClient, both wrapped by CachedInterceptor.Create with that
 * CachingService, and then ViewManager, StorageInfoSearch and ElementSearch. The overloads differ
 * in three ways: whether the base URL is given or comes from
 * IConnectedServerProductInstanceUrlResolver, which HttpMessageHandler is passed to
 * SearchClient.Create, and whether the client and skills are singletons or transient.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Evvitor.Abstractions.Models.Storage;
using Evvitor.Abstractions.Skills.ConnectedServerProductInstanceUrlResolver;
using Evvitor.Base.Caching;
using Evvitor.Service.Search.Client.Skills;
using Evvitor.Abstractions.Skills.StorageInfoSearch;
using Evvitor.Abstractions.Skills.ViewManager;
using Evvitor.Service.Search.Client.Security;
using Evvitor.Service.Search.Models.Documents;
using System.Runtime.InteropServices;
using System.Text.Json;
using Evvitor.Abstractions.Skills.ElementSearch;

namespace Evvitor.Service.Search.Client;

public static class SearchClientExtensions
{
    /// <summary>
    /// Loads the document whose id is the storage id upper-cased plus "_storageInfo", for example
    /// "abc" gives "ABC_storageInfo", and deserializes its Data field into StorageInfo.
    /// </summary>
    public static async Task<Result<IStorageInfo?>> GetStorageInfoAsync(this ISearchClient client,  string companyId, string storageId)
    {
        // Only the Data field is requested, so the other fields of the returned document are not
        // filled in.
        var result = await client.GetDocumentAsync(companyId, storageId, storageId.ToUpper() + "_storageInfo", new DocumentsOptions {SelectedFields = new []{"Data"}});

        // A failed call and a missing Data value both give a failed result that carries the call's
        // error and null content, so callers cannot tell these two cases apart by content alone.
        if(!result.Success || result.Content?.Data == null)
            return Result<IStorageInfo?>.Failed(result.Error, null);

        // Malformed JSON is not caught here, so the serializer's exception reaches the caller.
        // JSON that is the literal null yields a null storageInfo while the result still reports
        // success.
        var storageInfo = JsonSerializer.Deserialize<StorageInfo>(result.Content.Data);

        // The success result copies only the status code from the document call, and Error is left
        // unset.
        return new Result<IStorageInfo?>
        {
            Content = storageInfo,
            Success = true,
            StatusCode = result.StatusCode
        };
    }

    /// <summary>
    /// This is evaluated on every access and is true when the runtime reports the "Browser"
    /// platform, as WebAssembly hosts do.
    /// </summary>
    private static bool IsRunningOnBlazor => RuntimeInformation.IsOSPlatform(OSPlatform.Create("Browser"));

    /// <summary>
    /// This overload resolves the base URL through IConnectedServerProductInstanceUrlResolver,
    /// which must be registered elsewhere. The given handler instance is captured and passed to
    /// SearchClient.Create.
    /// </summary>
    public static IServiceCollection AddSearchClient(this IServiceCollection services, HttpMessageHandler handler)
    {
        // The check runs when services are registered, not when they are resolved, so startup in a
        // browser host fails at once.
        if (IsRunningOnBlazor)
            throw new InvalidOperationException("This method can only be used in a BFF, not in a Blazor UI.");

        // Singleton factories run on first resolution, so a missing resolver or logger throws only
        // then. Calling more than one of these methods adds repeat descriptors; a single
        // resolution returns the last one registered.
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(x.GetRequiredService<IConnectedServerProductInstanceUrlResolver>(), x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddSingleton(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), handler), x.GetRequiredService<CachingService>()))
            .AddSingleton<IViewManager, ViewManager>()
            .AddSingleton<IStorageInfoProvider, StorageInfoSearch>()
            .AddSingleton<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// Because a fixed baseUrl is given, no resolver is needed and no browser check is made.
    /// </summary>
    public static IServiceCollection AddSearchClient(this IServiceCollection services, string baseUrl, HttpMessageHandler handler)
    {
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(baseUrl, x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddSingleton(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), handler), x.GetRequiredService<CachingService>()))
            .AddSingleton<IViewManager, ViewManager>()
            .AddSingleton<IStorageInfoProvider, StorageInfoSearch>()
            .AddSingleton<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// THttpMessageHandler is not registered here. The caller must register it, or
    /// GetRequiredService throws when the client is first resolved.
    /// </summary>
    public static IServiceCollection AddSearchClient<THttpMessageHandler>(this IServiceCollection services) where THttpMessageHandler : HttpMessageHandler
    {
        if (IsRunningOnBlazor)
            throw new InvalidOperationException("This method can only be used in a BFF, not in a Blazor UI.");

        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(x.GetRequiredService<IConnectedServerProductInstanceUrlResolver>(), x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddSingleton(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<THttpMessageHandler>()), x.GetRequiredService<CachingService>()))
            .AddSingleton<IViewManager, ViewManager>()
            .AddSingleton<IStorageInfoProvider, StorageInfoSearch>()
            .AddSingleton<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// This combines a fixed base URL with a handler that is resolved from the container as
    /// THttpMessageHandler, without a browser check.
    /// </summary>
    public static IServiceCollection AddSearchClient<THttpMessageHandler>(this IServiceCollection services, string baseUrl) where THttpMessageHandler : HttpMessageHandler
    {
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(baseUrl, x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddSingleton(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<THttpMessageHandler>()), x.GetRequiredService<CachingService>()))
            .AddSingleton<IViewManager, ViewManager>()
            .AddSingleton<IStorageInfoProvider, StorageInfoSearch>()
            .AddSingleton<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// This overload registers JwtHandler as a singleton and uses it as the client's message
    /// handler.
    /// </summary>
    public static IServiceCollection AddSearchClient(this IServiceCollection services)
    {
        if (IsRunningOnBlazor)
            throw new InvalidOperationException("This method can only be used in a BFF, not in a Blazor UI.");

        // JwtHandler must be registered before the SearchClient factory runs, so its registration
        // sits in this same chain. Its own constructor dependencies are not added here.
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<JwtHandler>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(x.GetRequiredService<IConnectedServerProductInstanceUrlResolver>(), x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddSingleton(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<JwtHandler>()), x.GetRequiredService<CachingService>()))
            .AddSingleton<IViewManager, ViewManager>()
            .AddSingleton<IStorageInfoProvider, StorageInfoSearch>()
            .AddSingleton<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// This is the fixed-URL form of the JwtHandler overload and makes no browser check.
    /// </summary>
    public static IServiceCollection AddSearchClient(this IServiceCollection services, string baseUrl)
    {
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<JwtHandler>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(baseUrl, x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddSingleton(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<JwtHandler>()), x.GetRequiredService<CachingService>()))
            .AddSingleton<IViewManager, ViewManager>()
            .AddSingleton<IStorageInfoProvider, StorageInfoSearch>()
            .AddSingleton<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// The client and the three skills are transient, so each resolution builds a new wrapped
    /// SearchClient. The cache, the CachingService and the factory stay singletons, so all clients
    /// share them.
    /// </summary>
    public static IServiceCollection AddTransientSearchClient(this IServiceCollection services, HttpMessageHandler handler)
    {
        if (IsRunningOnBlazor)
            throw new InvalidOperationException("This method can only be used in a BFF, not in a Blazor UI.");

        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(x.GetRequiredService<IConnectedServerProductInstanceUrlResolver>(), x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddTransient(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), handler), x.GetRequiredService<CachingService>()))
            .AddTransient<IViewManager, ViewManager>()
            .AddTransient<IStorageInfoProvider, StorageInfoSearch>()
            .AddTransient<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// Every transient client gets the same handler instance captured by this closure.
    /// </summary>
    public static IServiceCollection AddTransientSearchClient(this IServiceCollection services, string baseUrl, HttpMessageHandler handler)
    {
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(baseUrl, x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddTransient(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), handler), x.GetRequiredService<CachingService>()))
            .AddTransient<IViewManager, ViewManager>()
            .AddTransient<IStorageInfoProvider, StorageInfoSearch>()
            .AddTransient<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// THttpMessageHandler is resolved on each client creation, so its own registered lifetime
    /// decides whether clients share one handler.
    /// </summary>
    public static IServiceCollection AddTransientSearchClient<THttpMessageHandler>(this IServiceCollection services) where THttpMessageHandler : HttpMessageHandler
    {
        if (IsRunningOnBlazor)
            throw new InvalidOperationException("This method can only be used in a BFF, not in a Blazor UI.");

        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(x.GetRequiredService<IConnectedServerProductInstanceUrlResolver>(), x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddTransient(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<THttpMessageHandler>()), x.GetRequiredService<CachingService>()))
            .AddTransient<IViewManager, ViewManager>()
            .AddTransient<IStorageInfoProvider, StorageInfoSearch>()
            .AddTransient<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// This is the transient form with a fixed base URL and a container-resolved handler, and it
    /// makes no browser check.
    /// </summary>
    public static IServiceCollection AddTransientSearchClient<THttpMessageHandler>(this IServiceCollection services, string baseUrl) where THttpMessageHandler : HttpMessageHandler
    {
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(baseUrl, x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddTransient(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<THttpMessageHandler>()), x.GetRequiredService<CachingService>()))
            .AddTransient<IViewManager, ViewManager>()
            .AddTransient<IStorageInfoProvider, StorageInfoSearch>()
            .AddTransient<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// JwtHandler stays a singleton even though the clients are transient, so every client created
    /// here gets the same handler instance.
    /// </summary>
    public static IServiceCollection AddTransientSearchClient(this IServiceCollection services)
    {
        if (IsRunningOnBlazor)
            throw new InvalidOperationException("This method can only be used in a BFF, not in a Blazor UI.");

        // ISearchApiFactory is registered with its interface type named explicitly, while the
        // client is registered under whatever type CachedInterceptor.Create returns.
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<JwtHandler>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(x.GetRequiredService<IConnectedServerProductInstanceUrlResolver>(), x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddTransient(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<JwtHandler>()), x.GetRequiredService<CachingService>()))
            .AddTransient<IViewManager, ViewManager>()
            .AddTransient<IStorageInfoProvider, StorageInfoSearch>()
            .AddTransient<IAsyncElementSearch, ElementSearch>();
    }

    /// <summary>
    /// This is the transient JwtHandler variant with a fixed base URL and no browser check.
    /// </summary>
    public static IServiceCollection AddTransientSearchClient(this IServiceCollection services, string baseUrl)
    {
        return services
            .AddMemoryCache()
            .AddSingleton<CachingService>()
            .AddSingleton<JwtHandler>()
            .AddSingleton<ISearchApiFactory>(x => CachedInterceptor.Create<ISearchApiFactory>(new SearchApiFactory(baseUrl, x.GetRequiredService<ILogger<SearchApiFactory>>()), x.GetRequiredService<CachingService>()))
            .AddTransient(x => CachedInterceptor.Create(SearchClient.Create(x.GetRequiredService<ISearchApiFactory>(), x.GetRequiredService<JwtHandler>()), x.GetRequiredService<CachingService>()))
            .AddTransient<IViewManager, ViewManager>()
            .AddTransient<IStorageInfoProvider, StorageInfoSearch>()
            .AddTransient<IAsyncElementSearch, ElementSearch>();
    }
}
