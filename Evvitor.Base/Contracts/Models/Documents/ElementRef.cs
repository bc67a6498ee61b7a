namespace Evvitor.Base.Contracts.Models.Documents;

/// <summary>
/// A reference to one element version by its container id, version id and name.
/// </summary>
public record ElementRef(string ContainerId, string VersionId, string Name);
