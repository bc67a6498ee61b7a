namespace Evvitor.Service.Profile.Models.ScopeFilter;

/// <summary>
/// The body that stores a user's scope filter for a storage, replacing any stored before.
/// </summary>
public record CreateOrReplaceScopeFilterRequestDto(ScopeFilterValueDto Value);
