/*
 * Wraps a search API, chosen per company and tenant, and returns each outcome as a Result object.
 * Most public methods check their input, ask the factory for an API bound to the company, the
 * tenant and the stored handler, forward the call, and then convert the response. A call succeeds
 * only when the response has both a success status code and non-null content. Otherwise the
 * failure carries the response status code and the flattened message chain of its error.
 * GetCulturesAsync combines a culture search with a storage-info lookup. GetFileDownloadUrl only
 * builds a URL string from the factory's base URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Suggest;

namespace Evvitor.Service.Search.Client;

/// <inheritdoc />
public class SearchClient : ISearchClient
{
    /// <summary>
    /// Passed unchanged into every GetSearchApiAsync call. The constructor does not check it, so it
    /// may be null.
    /// </summary>
    private readonly HttpMessageHandler _handler;
    /// <summary>
    /// Required: the constructor throws ArgumentNullException when it is null.
    /// </summary>
    private readonly ISearchApiFactory _searchApiFactory;

    /// <summary>
    /// Private, so instances come only from Create.
    /// </summary>
    private SearchClient(ISearchApiFactory searchApiFactory, HttpMessageHandler handler)
    {
        _searchApiFactory = searchApiFactory ?? throw new ArgumentNullException(nameof(searchApiFactory));
        _handler = handler;
    }

    /// <summary>
    /// Returns null for a null exception. Otherwise it joins, with single spaces, the messages from
    /// the outermost exception inward. For example, an outer "Request failed." wrapping "Timed
    /// out." gives "Request failed. Timed out."
    /// </summary>
    private static string GetMessage(Exception exception)
    {
        return exception == null ? null : string.Join(" ", GetMessages(exception));
    }

    /// <summary>
    /// Walks only the single InnerException chain by recursion. For an AggregateException, only the
    /// first inner exception contributes.
    /// </summary>
    private static IEnumerable<string> GetMessages(Exception exception)
    {
        if (exception == null)
        {
            yield break;
        }

        yield return exception.Message;
        foreach (var innerMessage in GetMessages(exception.InnerException))
        {
            yield return innerMessage;
        }
    }

    /// <inheritdoc />
    public async Task<Result<Models.Autocomplete.EvvitorAutocompleteResults>> GetAutocompleteResultAsync(Models.Autocomplete.EvvitorAutocompleteOptions autocompleteOptions)
    {
        // A null options object fails at once, before the factory is called.
        if (autocompleteOptions == null)
        {
            return Result<Models.Autocomplete.EvvitorAutocompleteResults>.Failed("The options has a default value.");
        }

        // A null CompanyId or Tenant is replaced with an empty string rather than rejected. The
        // factory receives it as is.
        var api = await _searchApiFactory.GetSearchApiAsync(autocompleteOptions.CompanyId ?? string.Empty, autocompleteOptions.Tenant ?? string.Empty, _handler);
        // Uses the parameterless Failed overload, so no message or status code is supplied when no
        // API is available.
        if (api == null)
        {
            return Result<Models.Autocomplete.EvvitorAutocompleteResults>.Failed();
        }
        var result = await api.GetAutocompleteResultAsync(autocompleteOptions);
        // A success status with a null body is still turned into a failure. That failure keeps the
        // status code, and its message is null when the response has no Error.
        return result.IsSuccessStatusCode && result.Content != null
            ? new Result<Models.Autocomplete.EvvitorAutocompleteResults>
              {
                  Content = result.Content,
                  StatusCode = result.StatusCode,
                  Success = true
              }
            : Result<Models.Autocomplete.EvvitorAutocompleteResults>.Failed(GetMessage(result.Error), result.StatusCode);
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSearchResults<Models.Documents.Element>>> GetConsolidatedTypesSearchResultAsync(Models.Search.EvvitorConsolidatedTypesSearchOptions searchInput)
    {
        // The same check, forward and wrap pattern as the autocomplete call, applied to the
        // consolidated types search.
        if (searchInput == null)
        {
            return Result<EvvitorSearchResults<Models.Documents.Element>>.Failed("The options has a default value.");
        }
        var api = await _searchApiFactory.GetSearchApiAsync(searchInput.CompanyId ?? string.Empty, searchInput.Tenant ?? string.Empty, _handler);
        if (api == null)
        {
            return Result<EvvitorSearchResults<Models.Documents.Element>>.Failed();
        }
        var searchResult = await api.GetConsolidatedTypesSearchResultAsync(searchInput);
        return searchResult.IsSuccessStatusCode && searchResult.Content != null
            ? new Result<EvvitorSearchResults<Models.Documents.Element>>
              {
                  Content = searchResult.Content,
                  StatusCode = searchResult.StatusCode,
                  Success = true
              }
            : Result<EvvitorSearchResults<Models.Documents.Element>>.Failed(GetMessage(searchResult.Error), searchResult.StatusCode);
    }

    /// <inheritdoc />
    public async Task<Result<IReadOnlyCollection<Models.Search.EvvitorCulture>>> GetCulturesAsync(string companyId, string tenant)
    {
        // Goes through the generic search path, which adds WithSelectFrom for CultureElement
        // before the API call.
        var culturesResult = await GetSearchResultAsync<Models.Documents.CultureElement>(new Models.Search.EvvitorCulturesSearchOptions(companyId, tenant));
        // Fails when the search failed, returned no content, or reported a TotalCount of zero. The
        // failure carries the search status code with a null message, so an empty but successful
        // search still surfaces as a failure.
        if (!(culturesResult.Success && culturesResult.Content != null && culturesResult.Content.TotalCount != 0))
        {
            return Result<IReadOnlyCollection<Models.Search.EvvitorCulture>>.Failed(null, culturesResult.StatusCode);
        }

        // Looked up once for all cultures. If this lookup fails, GetCulturesAsync does not fail;
        // isMandatory just becomes null for every culture.
        var environmentResult = await this.GetStorageInfoAsync(companyId, tenant);
        var cultures = new List<Models.Search.EvvitorCulture>();
        // The configuration culture is taken from the first document flagged as default; if none
        // is flagged, from the first document that has a ConfigCultureLcid. When no document has
        // one, the call fails even though TotalCount was non-zero.
        var foundConfigCultureLcid = culturesResult.Content.Values.Find(x => x.Document.IsDefaultCulture ?? false)?.Document.ConfigCultureLcid ?? culturesResult.Content.Values.FirstOrDefault(x => x.Document.ConfigCultureLcid.HasValue)?.Document.ConfigCultureLcid;
        if (!foundConfigCultureLcid.HasValue)
        {
            return Result<IReadOnlyCollection<Models.Search.EvvitorCulture>>.Failed("No culture document has a configuration culture identifier.", culturesResult.StatusCode);
        }

        var configCultureLcid = foundConfigCultureLcid.Value;
        // Documents are grouped by configuration culture, so each EvvitorCulture gathers that
        // culture's texts in every display language; documents without a ConfigCultureLcid are
        // dropped here.
        foreach (var group in
                 culturesResult.Content.Values.Where(x => x.Document.ConfigCultureLcid.HasValue)
                               .GroupBy(x => x.Document.ConfigCultureLcid.GetValueOrDefault()))
        {
            // The configuration culture shared by every document in this group.
            var lcid = group.Key;
            // Inside one configuration culture, documents are grouped again by display Lcid, and
            // the first document for each Lcid wins. A null name becomes an empty string. For
            // example, two documents with Lcid 10 and 20 and names "X" and "Y" give {10:"X",
            // 20:"Y"}.
            var names = new System.Collections.ObjectModel.ReadOnlyDictionary<int, string>(group.GroupBy(x => x.Document.Lcid)
                                                                                                 .ToDictionary(x => x.Key, x => x.First().Document.Name ?? string.Empty));
            // Regroups the same documents independently. The first document per Lcid therefore
            // supplies the description, just as it supplies the name.
            var descriptions = new System.Collections.ObjectModel.ReadOnlyDictionary<int, string>(group.GroupBy(x => x.Document.Lcid)
                                                                                                       .ToDictionary(x => x.Key, x => x.First().Document.Description ?? string.Empty));
            var htmlDescriptions = new System.Collections.ObjectModel.ReadOnlyDictionary<int, string>(group.GroupBy(x => x.Document.Lcid)
                                                                                                             .ToDictionary(x => x.Key, x => x.First().Document.HtmlDescription ?? string.Empty));
            // Three states: true or false when storage info is available, and null when it could
            // not be read.
            bool? isMandatory = environmentResult.Success && environmentResult.Content != null
                ? environmentResult.Content.MandatoryCultures.Contains(lcid)
                : (bool?)null;
            // Only the group whose key equals configCultureLcid is flagged as the configuration
            // culture. Every culture also receives that identifier.
            cultures.Add(new Models.Search.EvvitorCulture(tenant, lcid, names, descriptions, htmlDescriptions, lcid == configCultureLcid, configCultureLcid, isMandatory));
        }

        // The status is set to OK here instead of being copied from the search. The list follows
        // GroupBy's order of first appearance.
        return new Result<IReadOnlyCollection<Models.Search.EvvitorCulture>>
               {
                   StatusCode = System.Net.HttpStatusCode.OK,
                   Content = cultures,
                   Success = true
               };
    }

    /// <inheritdoc />
    public async Task<Result<Models.Documents.Element>> GetDocumentAsync(string companyId, string tenantId, string surrogateKey, Models.Documents.DocumentsOptions documentsOptions)
    {
        // The identifiers are checked in order, so the first missing one decides the message. The
        // API is not requested until all three are present. documentsOptions is passed through
        // without a check.
        if (string.IsNullOrEmpty(companyId))
        {
            return Result<Models.Documents.Element>.Failed("The company identifier was null or contains only whitespaces.");
        }

        if (string.IsNullOrEmpty(tenantId))
        {
            return Result<Models.Documents.Element>.Failed("The tenant identifier was null or contains only whitespaces.");
        }

        if (string.IsNullOrEmpty(surrogateKey))
        {
            return Result<Models.Documents.Element>.Failed("The surrogateKey identifier was null or contains only whitespaces.");
        }

        var api = await _searchApiFactory.GetSearchApiAsync(companyId, tenantId, _handler);
        if (api == null)
        {
            return Result<Models.Documents.Element>.Failed();
        }
        var result = await api.GetDocumentAsync(companyId, tenantId, surrogateKey, documentsOptions);
        return result.IsSuccessStatusCode && result.Content != null
            ? new Result<Models.Documents.Element>
              {
                  Content = result.Content,
                  StatusCode = result.StatusCode,
                  Success = true
              }
            : Result<Models.Documents.Element>.Failed(GetMessage(result.Error), result.StatusCode);
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSearchResults<TElement>>> GetElementWithSelection<TElement>(EvvitorSearchOptions options)
    {
        // Forwards the element type unchanged to the API's selection call; otherwise the pattern
        // matches the other wrappers.
        if (options == null)
        {
            return Result<EvvitorSearchResults<TElement>>.Failed("The options has a default value.");
        }

        var api = await _searchApiFactory.GetSearchApiAsync(options.CompanyId ?? string.Empty, options.Tenant ?? string.Empty, _handler);
        if (api == null)
        {
            return Result<EvvitorSearchResults<TElement>>.Failed();
        }
        var result = await api.GetElementWithSelection<TElement>(options);
        return result.IsSuccessStatusCode && result.Content != null
            ? new Result<EvvitorSearchResults<TElement>>
              {
                  Content = result.Content,
                  StatusCode = result.StatusCode,
                  Success = true
              }
            : Result<EvvitorSearchResults<TElement>>.Failed(GetMessage(result.Error), result.StatusCode);
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSearchResults<TElement>>> GetElementWithSelection<TElement, TSelectFrom>(EvvitorSearchOptions options)
    {
        // Same as the single-type overload, but it also passes TSelectFrom through to the API.
        if (options == null)
        {
            return Result<EvvitorSearchResults<TElement>>.Failed("The options has a default value.");
        }

        var api = await _searchApiFactory.GetSearchApiAsync(options.CompanyId ?? string.Empty, options.Tenant ?? string.Empty, _handler);
        if (api == null)
        {
            return Result<EvvitorSearchResults<TElement>>.Failed();
        }
        var result = await api.GetElementWithSelection<TElement, TSelectFrom>(options);
        return result.IsSuccessStatusCode && result.Content != null
            ? new Result<EvvitorSearchResults<TElement>>
              {
                  Content = result.Content,
                  StatusCode = result.StatusCode,
                  Success = true
              }
            : Result<EvvitorSearchResults<TElement>>.Failed(GetMessage(result.Error), result.StatusCode);
    }

    /// <summary>
    /// Returns null instead of a failure Result when any of the four strings is null, empty or
    /// whitespace. field is not checked.
    /// </summary>
    public string GetFileDownloadUrl(string companyId, string tenantId, string surrogateKey, Models.Documents.FileField field, string extension)
    {
        if (string.IsNullOrWhiteSpace(companyId))
        {
            return null;
        }

        if (string.IsNullOrWhiteSpace(tenantId))
        {
            return null;
        }

        if (string.IsNullOrWhiteSpace(surrogateKey))
        {
            return null;
        }

        if (string.IsNullOrWhiteSpace(extension))
        {
            return null;
        }

        // Blocks synchronously on the factory task through .Result. An exception from the lookup
        // surfaces wrapped in an AggregateException.
        var serviceUrl = _searchApiFactory.GetSearchBaseUrlAsync(companyId, tenantId).Result;
        // A trailing slash on the base URL is trimmed before the path is appended. For example,
        // ids "c", "t" and "k", a field whose string form is "F", and extension "png" give the
        // base followed by "/c/t/document/k/file/F.png".
        return $"{serviceUrl.TrimEnd('/')}/{companyId}/{tenantId}/document/{surrogateKey}/file/{field}.{extension}";
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSearchResults<Models.Documents.Element>>> GetSearchResultAsync(Models.Search.EvvitorSearchOptions searchInput)
    {
        // A null input flows through the null-conditional call as null, and the internal method
        // then returns the options failure. Otherwise the selection type is set to Element first.
        return await GetSearchResultInternalAsync<Models.Documents.Element>(searchInput?.WithSelectFrom<Models.Documents.Element>());
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSearchResults<T>>> GetSearchResultAsync<T>(Models.Search.EvvitorSearchOptions options)
    {
        // Same as the non-generic overload, with the selection type set to T.
        return await GetSearchResultInternalAsync<T>(options?.WithSelectFrom<T>());
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSuggestResults<Models.Documents.Element>>> GetSuggestions(EvvitorSuggestOptions searchInput)
    {
        // The suggestions variant of the common wrapper. It fails early on null options or when no
        // API is available.
        if (searchInput == null)
        {
            return Result<EvvitorSuggestResults<Models.Documents.Element>>.Failed("The options has a default value.");
        }
        var api = await _searchApiFactory.GetSearchApiAsync(searchInput.CompanyId ?? string.Empty, searchInput.Tenant ?? string.Empty, _handler);
        if (api == null)
        {
            return Result<EvvitorSuggestResults<Models.Documents.Element>>.Failed();
        }
        var result = await api.GetSuggestions(searchInput);
        return result.IsSuccessStatusCode && result.Content != null
            ? new Result<EvvitorSuggestResults<Models.Documents.Element>>
              {
                  Content = result.Content,
                  StatusCode = result.StatusCode,
                  Success = true
              }
            : Result<EvvitorSuggestResults<Models.Documents.Element>>.Failed(GetMessage(result.Error), result.StatusCode);
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSearchResults<Models.Documents.UserElement>>> GetUsersSearchResultAsync(Models.Search.EvvitorUsersSearchOptions searchInput)
    {
        // The users search variant. The API returns UserElement results, which are wrapped the
        // same way as the other searches.
        if (searchInput == null)
        {
            return Result<EvvitorSearchResults<Models.Documents.UserElement>>.Failed("The options has a default value.");
        }
        var api = await _searchApiFactory.GetSearchApiAsync(searchInput.CompanyId ?? string.Empty, searchInput.Tenant ?? string.Empty, _handler);
        if (api == null)
        {
            return Result<EvvitorSearchResults<Models.Documents.UserElement>>.Failed();
        }
        var searchResult = await api.GetUsersSearchResultAsync(searchInput);
        return searchResult.IsSuccessStatusCode && searchResult.Content != null
            ? new Result<EvvitorSearchResults<Models.Documents.UserElement>>
              {
                  Content = searchResult.Content,
                  StatusCode = searchResult.StatusCode,
                  Success = true
              }
            : Result<EvvitorSearchResults<Models.Documents.UserElement>>.Failed(GetMessage(searchResult.Error), searchResult.StatusCode);
    }

    /// <inheritdoc />
    public async Task<Result<EvvitorSearchResults<Models.Documents.EvvitorVersion>>> GetVersionHistorySearchResultAsync(Models.Search.EvvitorSearchOptions searchInput)
    {
        // The version history variant of the wrapper. Its options type is the plain search options
        // type, with no WithSelectFrom applied.
        if (searchInput == null)
        {
            return Result<EvvitorSearchResults<Models.Documents.EvvitorVersion>>.Failed("The options has a default value.");
        }
        var api = await _searchApiFactory.GetSearchApiAsync(searchInput.CompanyId ?? string.Empty, searchInput.Tenant ?? string.Empty, _handler);
        if (api == null)
        {
            return Result<EvvitorSearchResults<Models.Documents.EvvitorVersion>>.Failed();
        }
        var searchResult = await api.GetVersionHistorySearchResultAsync(searchInput);
        return searchResult.IsSuccessStatusCode && searchResult.Content != null
            ? new Result<EvvitorSearchResults<Models.Documents.EvvitorVersion>>
              {
                  Content = searchResult.Content,
                  StatusCode = searchResult.StatusCode,
                  Success = true
              }
            : Result<EvvitorSearchResults<Models.Documents.EvvitorVersion>>.Failed(GetMessage(searchResult.Error), searchResult.StatusCode);
    }

    /// <inheritdoc />
    public async Task<Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>> GetViewConfiguration(string companyId, string tenantId, string elementType, int lcid, bool isViewer)
    {
        // Delegates to the full overload with ViewKey.Default, so the validation and wrapping are
        // shared.
        return await GetViewConfiguration(companyId, tenantId, Evvitor.Abstractions.Models.Views.ViewKey.Default, elementType, lcid, isViewer);
    }

    /// <inheritdoc />
    public async Task<Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>> GetViewConfiguration(string companyId, string tenantId, Evvitor.Abstractions.Models.Views.ViewKey viewKey, string elementType, int lcid, bool isViewer)
    {
        if (string.IsNullOrEmpty(companyId))
        {
            return Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>.Failed("The company identifier was null or contains only whitespaces.");
        }

        if (string.IsNullOrEmpty(tenantId))
        {
            return Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>.Failed("The tenant identifier was null or contains only whitespaces.");
        }

        if (string.IsNullOrEmpty(elementType))
        {
            return Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>.Failed("The element type was null or contains only whitespaces.");
        }

        // Only zero is rejected; any other lcid value, including negatives, is passed on. viewKey
        // is not validated at all.
        if (lcid == 0)
        {
            return Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>.Failed("The lcid was 0.");
        }

        var api = await _searchApiFactory.GetSearchApiAsync(companyId, tenantId, _handler);
        if (api == null)
        {
            return Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>.Failed();
        }
        var result = await api.GetViewConfiguration(companyId, tenantId, viewKey, elementType, lcid, isViewer);
        return result.IsSuccessStatusCode && result.Content != null
            ? new Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>
              {
                  Content = result.Content,
                  StatusCode = result.StatusCode,
                  Success = true
              }
            : Result<Evvitor.Abstractions.Models.Views.IViewConfigurationWithAccessMethods>.Failed(GetMessage(result.Error), result.StatusCode);
    }

    /// <summary>
    /// The only way to build an instance. Its internal visibility limits construction to this
    /// assembly.
    /// </summary>
    internal static ISearchClient Create(ISearchApiFactory factory, HttpMessageHandler handler)
    {
        return new SearchClient(factory, handler);
    }

    /// <summary>
    /// Shared by both GetSearchResultAsync overloads, which have already applied WithSelectFrom. It
    /// performs the null check, the API lookup and the result wrapping for them.
    /// </summary>
    private async Task<Result<EvvitorSearchResults<TElement>>> GetSearchResultInternalAsync<TElement>(Models.Search.EvvitorSearchOptions searchInput)
    {
        if (searchInput == null)
        {
            return Result<EvvitorSearchResults<TElement>>.Failed("The options has a default value.");
        }

        var api = await _searchApiFactory.GetSearchApiAsync(searchInput.CompanyId ?? string.Empty, searchInput.Tenant ?? string.Empty, _handler);
        if (api == null)
        {
            return Result<EvvitorSearchResults<TElement>>.Failed();
        }
        var searchResult = await api.GetSearchResultInternalAsync<TElement>(searchInput);
        return searchResult.IsSuccessStatusCode && searchResult.Content != null
            ? new Result<EvvitorSearchResults<TElement>>
              {
                  Content = searchResult.Content,
                  StatusCode = searchResult.StatusCode,
                  Success = true
              }
            : Result<EvvitorSearchResults<TElement>>.Failed(GetMessage(searchResult.Error), searchResult.StatusCode);
    }
}
