/*
 * Positional record, so two references with equal ContainerId, VersionId and Name compare equal.
 */
namespace Evvitor.Service.Search.Models.Documents;

public record ElementRef(string ContainerId, string VersionId, string Name);
