/*
 * Declares the search service's HTTP endpoints for Refit, which generates the implementation from
 * these attributes; each route is relative and is joined to the HttpClient's base address. Every
 * call returns IApiResponse, so a failing status comes back as a response to inspect rather than a
 * thrown ApiException. Braces in a route are filled from the parameters of the same name.
 */
using System.Threading.Tasks;
using Refit;
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Autocomplete;
using Evvitor.Service.Search.Models.Documents;
using Evvitor.Service.Search.Models.Documents.Properties;
using Evvitor.Service.Search.Models.Suggest;
using Evvitor.Abstractions.Models.Views;

namespace Evvitor.Service.Search.Client;

public interface ISearchApi
{
    [Post("/api/search/autocomplete")]
    Task<IApiResponse<EvvitorAutocompleteResults>> GetAutocompleteResultAsync(EvvitorAutocompleteOptions autocompleteOptions);

    [Post("/api/search/consolidated-types")]
    Task<IApiResponse<EvvitorSearchResults<Element>>> GetConsolidatedTypesSearchResultAsync(EvvitorConsolidatedTypesSearchOptions searchInput);

    [Post("/api/search/internal")]
    Task<IApiResponse<EvvitorSearchResults<TElement>>> GetSearchResultInternalAsync<TElement>(EvvitorSearchOptions searchInput);

    [Post("/api/search/suggest")]
    Task<IApiResponse<EvvitorSuggestResults<Element>>> GetSuggestions(EvvitorSuggestOptions searchInput);

    /// <summary>
    /// DocumentsOptions is not in the route, so for this GET Refit writes its properties into the
    /// query string.
    /// </summary>
    [Get("/api/documents/{companyId}/{tenantId}/{surrogateKey}")]
    Task<IApiResponse<Element>> GetDocumentAsync(string companyId, string tenantId, string surrogateKey, DocumentsOptions documentsOptions);

    [Post("/api/properties/{companyId}/{tenantId}/{lcid}/{isViewer}")]
    Task<IApiResponse<PropertyConfigData>> GetViewConfiguration(string companyId, string tenantId, ViewKey viewKey, string elementType, int lcid, bool isViewer);

    [Get("/api/votes/configurations/{companyId}/{tenantId}/{elementType}/{lcid}/{isViewer}")]
    Task<IApiResponse<PropertyConfigData>> GetViewConfiguration(string companyId, string tenantId, string elementType, int lcid, bool isViewer);
}
