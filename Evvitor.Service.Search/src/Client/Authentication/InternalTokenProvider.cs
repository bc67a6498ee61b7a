/*
 * Obtains an access token through the OAuth client-credentials grant for the "internal" scope and
 * keeps it in a private MemoryCache under one fixed key. The synchronous Token property runs the
 * async lookup on the thread pool and waits for its result. A cache hit returns the stored string.
 * A miss posts to BaseUrl/connect/token, throws on an error response, and caches the new token
 * before returning it.
 */
using IdentityModel.Client;
using Microsoft.Extensions.Options;
using System;
using System.Net.Http;
using System.Runtime.Caching;
using System.Threading.Tasks;

namespace Evvitor.Service.Search.Client.Authentication;

public class InternalTokenProvider : ITokenProvider
{
    private const string CACHE_KEY = "token";

    private readonly HttpClient _httpClient = new();

    private readonly AuthenticationOptions _authenticationOptions;

    private readonly MemoryCache _cache = new(nameof(InternalTokenProvider));

    public InternalTokenProvider(IOptions<AuthenticationOptions> authenticationOptions)
    {
        _authenticationOptions = authenticationOptions.Value;
    }

    public string Token
    {
        get
        {
            // Blocking on Result means a failed token request reaches the caller as an
            // AggregateException wrapping the InvalidOperationException.
            return Task.Run(GetAccessToken).Result;
        }
    }

    private async Task<string> GetAccessToken()
    {
        var cachedTokenResponse = _cache.Get(CACHE_KEY) as string;

        if (cachedTokenResponse is not null)
        {
            return cachedTokenResponse;
        }

        var request = new ClientCredentialsTokenRequest
        {
            Address = $"{_authenticationOptions.BaseUrl}/connect/token",
            ClientId = _authenticationOptions.ClientId,
            ClientSecret = _authenticationOptions.ClientSecret,
            Scope = "internal"
        };

        var tokenResponse = await _httpClient.RequestClientCredentialsTokenAsync(request);

        if (tokenResponse.IsError)
        {
            throw new InvalidOperationException($"Token request failed: {tokenResponse.Error}");
        }

        _cache.Set(
            CACHE_KEY,
            tokenResponse.AccessToken,
            new CacheItemPolicy
            {
                AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(tokenResponse.ExpiresIn - 300)
            }
        );

        return tokenResponse.AccessToken;
    }
}
