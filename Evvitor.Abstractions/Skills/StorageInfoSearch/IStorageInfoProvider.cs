using Evvitor.Abstractions.Models.Storage;

namespace Evvitor.Abstractions.Skills.StorageInfoSearch;

/// <summary>
/// Gets a storage's description; null when it cannot be read.
/// </summary>
public interface IStorageInfoProvider
{
    ValueTask<IStorageInfo> GetStorageInfoAsync(string companyId, Guid storageId);
}
