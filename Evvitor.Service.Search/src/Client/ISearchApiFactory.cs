/*
 * Creates an ISearchApi per company and tenant over a given handler, and resolves their base URL.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Evvitor.Service.Search.Client;

internal interface ISearchApiFactory
{
    Task<ISearchApi> GetSearchApiAsync(string companyId, string tenant, HttpMessageHandler handler);

    Task<string> GetSearchBaseUrlAsync(string companyId, string tenant);
}
