/*
 * Builds Refit clients for the search service over a caller-supplied message handler. The base URL
 * is either fixed at construction or resolved per company and tenant, and a fixed URL always takes
 * precedence over the resolver.
 */
namespace Evvitor.Service.Search.Client;

using System;
using Evvitor.Abstractions.Skills.ConnectedServerProductInstanceUrlResolver;
using Microsoft.Extensions.Logging;
using Refit;

internal class SearchApiFactory : ISearchApiFactory
{
    private readonly string? _baseUrl;
    private readonly ILogger<SearchApiFactory> _logger;
    private readonly IConnectedServerProductInstanceUrlResolver? _resolver;

    public SearchApiFactory(
        IConnectedServerProductInstanceUrlResolver resolver,
        ILogger<SearchApiFactory> logger)
    {
        _baseUrl = null;
        _resolver = resolver;
        _logger = logger;
    }

    public SearchApiFactory(string baseUrl, ILogger<SearchApiFactory> logger)
    {
        _baseUrl = baseUrl;
        _resolver = null;
        _logger = logger;
    }

    /// <summary>
    /// The URL is resolved outside the try, so the missing-resolver exception propagates to the
    /// caller. A null or malformed URL instead makes new Uri throw inside the try, which is logged
    /// and returns null instead of a client.
    /// </summary>
    public async Task<ISearchApi?> GetSearchApiAsync(
        string companyId,
        string tenant,
        HttpMessageHandler handler)
    {
        var searchBaseUrl = await GetSearchBaseUrlAsync(companyId, tenant);
        try
        {
            return RestService.For<ISearchApi>(new HttpClient(handler) { BaseAddress = new Uri(searchBaseUrl)});
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error creating RestService for company '{CompanyId}', tenant '{Tenant}' with base URL '{BaseUrl}'", companyId, tenant, searchBaseUrl);
            return null;
        }
    }

    public async Task<string?> GetSearchBaseUrlAsync(string companyId, string tenant)
    {
        if (_baseUrl is not null)
        {
            return _baseUrl;
        }

        if (_resolver == null)
        {
            throw new InvalidOperationException(
                "IConnectedServerProductInstanceUrlResolver has not been provided and base URL was not explicitly set.");
        }

        // The resolver is asked on every call, with no caching here, under the service key passed
        // as the third argument.
        return await _resolver.ResolveUrlAsync(companyId, tenant, "az-search");
    }
}
