/*
 * Declares the search service's HTTP routes as a Refit interface: autocomplete, search, suggest,
 * single-document fetch and property view configuration. Several typed search methods have bodies
 * instead of route attributes. Each of them passes its options through WithSelectFrom with a
 * chosen type and sends them to the one generic /search route that GetSearchResultInternalAsync
 * declares.
 */
namespace Evvitor.Service.Search.Client;

using Evvitor.Service.Search.Models.Autocomplete;
using Evvitor.Service.Search.Models.Documents;
using Evvitor.Service.Search.Models.Documents.Properties;
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Suggest;
using Evvitor.Abstractions.Models.Views;
using Refit;

internal interface ISearchApi
{
    [Post("/autocomplete")]
    public Task<IApiResponse<EvvitorAutocompleteResults>> GetAutocompleteResultAsync(
        [Body] EvvitorAutocompleteOptions autocompleteOptions);

    /// <summary>
    /// Posts to the same /search route as GetSearchResultInternalAsync, but sends the
    /// consolidated-types options as given, without WithSelectFrom.
    /// </summary>
    [Post("/search")]
    public Task<IApiResponse<EvvitorSearchResults<Element>>> GetConsolidatedTypesSearchResultAsync(
        [Body] EvvitorConsolidatedTypesSearchOptions searchInput);

    /// <summary>
    /// Fetches one element by surrogate key with POST, so the documents options travel in the body
    /// while company, tenant and key are path segments.
    /// </summary>
    [Post("/{companyId}/{tenantId}/document/{surrogateKey}")]
    public Task<IApiResponse<Element>> GetDocumentAsync(
        string companyId,
        string tenantId,
        string surrogateKey,
        [Body]
        DocumentsOptions documentsOptions);

    /// <summary>
    /// This is the single generic /search route that the bodied helpers below call, and the
    /// response body is deserialized as search results of TElement.
    /// </summary>
    [Post("/search")]
    public Task<IApiResponse<EvvitorSearchResults<TElement>>> GetSearchResultInternalAsync<TElement>(
        [Body]
        EvvitorSearchOptions searchInput);

    public async Task<IApiResponse<EvvitorSearchResults<TElement>>> GetElementWithSelection<TElement>(EvvitorSearchOptions options)
    {
        return await GetSearchResultInternalAsync<TElement>(options.WithSelectFrom<TElement>());
    }

    /// <summary>
    /// Splits the two roles: the selection is built from TSelectFrom, while the results are read as
    /// TElement.
    /// </summary>
    public async Task<IApiResponse<EvvitorSearchResults<TElement>>> GetElementWithSelection<TElement, TSelectFrom>(EvvitorSearchOptions options)
    {
        return await GetSearchResultInternalAsync<TElement>(options.WithSelectFrom<TSelectFrom>());
    }

    public async Task<IApiResponse<EvvitorSearchResults<UserElement>>> GetUsersSearchResultAsync(
        [Body] EvvitorUsersSearchOptions searchInput)
    {
        return await GetSearchResultInternalAsync<UserElement>(searchInput.WithSelectFrom<UserElement>());
    }

    /// <summary>
    /// Reuses /search and selects the EvvitorVersion fields; no separate version-history route is
    /// called.
    /// </summary>
    public async Task<IApiResponse<EvvitorSearchResults<EvvitorVersion>>> GetVersionHistorySearchResultAsync(
        [Body] EvvitorSearchOptions searchInput)
    {
        return await GetSearchResultInternalAsync<EvvitorVersion>(searchInput.WithSelectFrom<EvvitorVersion>());
    }

    [Post("/suggest")]
    public Task<IApiResponse<EvvitorSuggestResults<Element>>> GetSuggestions([Body] EvvitorSuggestOptions searchInput);

    /// <summary>
    /// Adds a viewKey segment before elementType, which the overload below leaves out; lcid and
    /// isViewer are also formatted into the path rather than the query.
    /// </summary>
    [Get("/{companyId}/{tenantId}/document/properties/{viewKey}/{elementType}/{lcid}/{isViewer}")]
    public Task<IApiResponse<PropertyConfigData>> GetViewConfiguration(string companyId, string tenantId, ViewKey viewKey, string elementType, int lcid, bool isViewer);

    [Get("/{companyId}/{tenantId}/document/properties/{elementType}/{lcid}/{isViewer}")]
    public Task<IApiResponse<PropertyConfigData>> GetViewConfiguration(string companyId, string tenantId, string elementType, int lcid, bool isViewer);
}
