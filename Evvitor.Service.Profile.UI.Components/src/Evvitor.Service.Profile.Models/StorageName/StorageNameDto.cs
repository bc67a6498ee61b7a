namespace Evvitor.Service.Profile.Models.StorageName;

/// <summary>
/// The display name a company has given one of its storages.
/// </summary>
public record StorageNameDto(string StorageName);
