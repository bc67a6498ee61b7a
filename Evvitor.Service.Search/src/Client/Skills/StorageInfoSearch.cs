/*
 * Fetches storage information for one company and storage through the search client, which takes
 * the storage Guid in its string form.
 */
using Evvitor.Abstractions.Models.Storage;
using Evvitor.Abstractions.Skills.StorageInfoSearch;

namespace Evvitor.Service.Search.Client.Skills;

internal class StorageInfoSearch : IStorageInfoProvider
{
    private readonly ISearchClient _searchClient;

    public StorageInfoSearch(ISearchClient searchClient)
    {
        // A null client is rejected at construction, so later calls need no check.
        _searchClient = searchClient ?? throw new ArgumentNullException(nameof(searchClient));
    }

    public async ValueTask<IStorageInfo> GetStorageInfoAsync(string companyId, Guid storageId)
    {
        var response = await _searchClient.GetStorageInfoAsync(companyId, storageId.ToString());

        // A failed response returns null, so callers must check for it.
        return response.Success ? response.Content : null;
    }
}
