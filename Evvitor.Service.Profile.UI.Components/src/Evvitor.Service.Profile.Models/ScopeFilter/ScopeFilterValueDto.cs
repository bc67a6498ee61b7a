namespace Evvitor.Service.Profile.Models.ScopeFilter;

/// <summary>
/// The scope filters a user keeps for one storage: the container ids of the chosen locations,
/// organizational units, roles and tags, the chosen states, and whether only valid objects show.
/// </summary>
public record ScopeFilterValueDto(
    List<Guid> Locations,
    List<Guid> Organizations,
    List<Guid> Roles,
    List<string> States,
    List<Guid> Tags,
    bool ShowOnlyValidObjects = false);
