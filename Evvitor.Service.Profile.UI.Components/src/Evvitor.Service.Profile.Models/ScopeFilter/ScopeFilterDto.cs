namespace Evvitor.Service.Profile.Models.ScopeFilter;

/// <summary>
/// The scope filter the profile service keeps for a user and storage, as it reads it back.
/// </summary>
public record ScopeFilterDto(ScopeFilterValueDto Value);
