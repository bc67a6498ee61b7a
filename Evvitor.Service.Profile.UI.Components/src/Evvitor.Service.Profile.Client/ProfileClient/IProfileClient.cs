using Evvitor.Service.Profile.Models;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.Service.Profile.Models.StorageName;
using Evvitor.Service.Search.Client;

namespace Evvitor.Service.Profile.Client.ProfileClient;

/// <summary>
/// Typed client of the profile service: a user's scope filter and a storage's logo and name.
/// Every call comes back as a <see cref="Result{TContent}"/>; a failed call carries the status code.
/// </summary>
public interface IProfileClient
{
    Task<Result<ScopeFilterDto>> GetScopeFilterAsync(Guid storageId, string companyId);

    Task<Result<bool>> CreateOrReplaceScopeFilterAsync(CreateOrReplaceScopeFilterRequestDto request, Guid storageId, string companyId);

    Task<Result<CompanyLogoDto>> GetCompanyLogoAsync(Guid storageId, string companyId);

    Task<Result<StorageNameDto>> GetStorageNameAsync(Guid storageId, string companyId);

    /// <summary>
    /// Sends a new logo, a new name or both; a null logo or name leaves that setting as it is.
    /// </summary>
    Task<Result<bool>> CreateOrReplaceStorageSettingsAsync(Guid storageId, string companyId, Stream? logo, string? storageName);
}
