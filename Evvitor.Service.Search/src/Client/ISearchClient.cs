/*
 * Offers search, autocomplete, suggestion, document and view-configuration calls for a company and
 * tenant, each answering with a Result rather than a raw HTTP response. The method set mirrors
 * ISearchApi, with extra calls for cultures, users, version history and typed selection. View
 * configuration comes back as IViewConfigurationWithAccessMethods instead of PropertyConfigData.
 * Only GetFileDownloadUrl is synchronous, returning a URL string directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Autocomplete;
using Evvitor.Service.Search.Models.Documents;
using Evvitor.Service.Search.Models.Documents.Properties;
using Evvitor.Service.Search.Models.Suggest;
using Evvitor.Abstractions.Models.Views;

namespace Evvitor.Service.Search.Client;

public interface ISearchClient
{
    Task<Result<IReadOnlyCollection<EvvitorCulture>>> GetCulturesAsync(string companyId, string tenant);

    Task<Result<EvvitorSearchResults<Element>>> GetConsolidatedTypesSearchResultAsync(EvvitorConsolidatedTypesSearchOptions searchInput);

    Task<Result<EvvitorSearchResults<UserElement>>> GetUsersSearchResultAsync(EvvitorUsersSearchOptions searchInput);

    Task<Result<EvvitorSearchResults<EvvitorVersion>>> GetVersionHistorySearchResultAsync(EvvitorSearchOptions searchInput);

    /// <summary>
    /// The one-parameter form fixes only the result type; the two-parameter form also names a
    /// TSelectFrom type, with the same options either way.
    /// </summary>
    Task<Result<EvvitorSearchResults<TElement>>> GetElementWithSelection<TElement>(EvvitorSearchOptions options);

    Task<Result<EvvitorSearchResults<TElement>>> GetElementWithSelection<TElement, TSelectFrom>(EvvitorSearchOptions options);

    Task<Result<EvvitorSearchResults<Element>>> GetSearchResultAsync(EvvitorSearchOptions searchInput);

    Task<Result<EvvitorSearchResults<T>>> GetSearchResultAsync<T>(EvvitorSearchOptions options);

    Task<Result<EvvitorSuggestResults<Element>>> GetSuggestions(EvvitorSuggestOptions searchInput);

    Task<Result<EvvitorAutocompleteResults>> GetAutocompleteResultAsync(EvvitorAutocompleteOptions autocompleteOptions);

    Task<Result<Element>> GetDocumentAsync(string companyId, string tenantId, string surrogateKey, DocumentsOptions documentsOptions);

    /// <summary>
    /// The overload without a ViewKey asks for ViewKey.Default.
    /// </summary>
    Task<Result<IViewConfigurationWithAccessMethods>> GetViewConfiguration(string companyId, string tenantId, ViewKey viewKey, string elementType, int lcid, bool isViewer);

    Task<Result<IViewConfigurationWithAccessMethods>> GetViewConfiguration(string companyId, string tenantId, string elementType, int lcid, bool isViewer);

    /// <summary>
    /// Takes the same company, tenant and surrogate key as GetDocumentAsync, plus a FileField and
    /// an extension.
    /// </summary>
    string GetFileDownloadUrl(string companyId, string tenantId, string surrogateKey, FileField field, string extension);
}
