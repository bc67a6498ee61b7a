/*
 * Runs element searches through the search client in two ways: a free-text prefix search on Name
 * capped at ten hits, and a lookup by container identifiers. Both build EvvitorSearchOptions for
 * the current version in viewer mode, scoped to the company, the storage id as tenant, and the
 * culture's LCID, with an OData search.in filter. Each returns the result documents on success or
 * an empty sequence otherwise. The non-generic identifier search delegates to the generic one,
 * using the local Element record as the document type.
 */
using Refit;
using Evvitor.Abstractions.Models.Element;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Service.Search.Models.Search;
using System.Globalization;

namespace Evvitor.Service.Search.Client.Skills;

/// <summary>
/// Concrete document type used by SearchAsync and by the non-generic identifier search when no
/// caller-specific IElement type is given.
/// </summary>
internal record Element : IElement
{
    public Guid ContainerId { get; init; }
    public string Description { get; init; }
    public string Name { get; init; }
    public string Type { get; init; }
    public string TypeName { get; init; }
    public Guid VersionId { get; init; }
}

internal class ElementSearch : IAsyncElementSearch
{
    private const int MAX_RESULTS = 10;

    private readonly ISearchClient _searchClient;

    public ElementSearch(ISearchClient searchClient)
    {
        _searchClient = searchClient ?? throw new ArgumentNullException(nameof(searchClient));
    }

    public async ValueTask<IEnumerable<IElement>> SearchAsync(
        string companyId,
        Guid storageId,
        CultureInfo culture,
        string searchTerm,
        params string[] types)
    {
        // Doubles single quotes so a type value cannot close the quoted list early. For types A
        // and B the filter is search.in(Type,'A,B',','). When no types are given, the filter stays
        // null and no type restriction applies.
        var filter = types?.Length > 0 ? $"search.in(Type,'{string.Join(',', types.Select(t => t?.Replace("'", "''")))}',',')" : null;

        // Appends a wildcard so the term becomes a prefix search, e.g. "pump" becomes "pump*".
        // Blank terms and terms already ending in * are left as they are.
        if (!string.IsNullOrWhiteSpace(searchTerm) && !searchTerm.EndsWith('*'))
        {
            searchTerm += '*';
        }

        var response = await _searchClient.GetSearchResultAsync<Element>(new EvvitorSearchOptions
        {
            CompanyId = companyId,
            Tenant = storageId.ToString(),
            Lcid = culture.LCID,
            IsCurrentVersion = true,
            Mode = Models.ViewMode.Viewer,
            SearchText = searchTerm,
            Filter = filter,
            SearchFields = nameof(IElement.Name),
            Skip = 0,
            Size = MAX_RESULTS
        });

        return response.Success && response.Content is not null
            ? response.Content.Values.Select(x => x.Document)
            : Array.Empty<IElement>();
    }

    /// <summary>
    /// Fallback when T : IElement is not known at compile-time.
    /// </summary>
    public async ValueTask<IEnumerable<IElement>> SearchByIdentifiersAsync(
        string companyId,
        Guid storageId,
        CultureInfo culture,
        IEnumerable<Guid> elementContainerIds)
    {
        return await SearchByIdentifiersAsync<Element>(companyId, storageId, culture, elementContainerIds);
    }

    public async ValueTask<IEnumerable<T>> SearchByIdentifiersAsync<T>(
        string companyId,
        Guid storageId,
        CultureInfo culture,
        IEnumerable<Guid> elementContainerIds) where T : IElement
    {
        // Returns early for null or empty input without calling the search client.
        if (elementContainerIds is null || !elementContainerIds.Any())
        {
            return Array.Empty<T>();
        }

        // Guids contain no quotes or commas, so joining them needs no escaping. Two ids give
        // search.in(ContainerId,'id1,id2',',').
        var filter = $"search.in(ContainerId,'{string.Join(',', elementContainerIds)}',',')";

        // Unlike SearchAsync, this sets no search text, search fields or size limit.
        var response = await _searchClient.GetSearchResultAsync<T>(new EvvitorSearchOptions
        {
            CompanyId = companyId,
            Tenant = storageId.ToString(),
            Lcid = culture.LCID,
            IsCurrentVersion = true,
            Mode = Models.ViewMode.Viewer,
            Filter = filter
        });

        return response.Success && response.Content is not null
            ? response.Content.Values.Select(x => x.Document)
            : Array.Empty<T>();
    }
}
