/*
 * Immutable version record; every member is an optional init-only value, so any field the creator
 * leaves unset stays null.
 */
namespace Evvitor.Service.Search.Models.Documents;

public record EvvitorVersion
{
    #region Public Properties

    public string? Name { get; init; }
    public string? Permalink { get; init; }
    public string? State { get; init; }
    public string? StateName { get; init; }
    public DateTime? ValidFrom { get; init; }
    public string? Version { get; init; }
    public string? VersionId { get; init; }

    #endregion
}
