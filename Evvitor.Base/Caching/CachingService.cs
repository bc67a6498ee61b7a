using Microsoft.Extensions.Caching.Memory;

namespace Evvitor.Base.Caching;

/// <summary>
/// Keeps results in the registered IMemoryCache for a fixed time, so one instance (a singleton)
/// shares them between all the services that go through it.
/// </summary>
public class CachingService
{
    private static readonly TimeSpan _duration = TimeSpan.FromMinutes(5);

    private readonly IMemoryCache _cache;

    public CachingService(IMemoryCache cache)
    {
        _cache = cache ?? throw new ArgumentNullException(nameof(cache));
    }

    /// <summary>
    /// Returns the value cached under the key, or runs the factory and caches what it returns. A
    /// null result or an exception is not cached, so the next call asks again.
    /// </summary>
    public async Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> factory)
    {
        if (_cache.TryGetValue(key, out T cached))
        {
            return cached;
        }

        var value = await factory();
        if (value is not null)
        {
            _cache.Set(key, value, _duration);
        }

        return value;
    }
}
