namespace Evvitor.Abstractions.Models.Element;

/// <summary>
/// The identity and names of one element version.
/// </summary>
public interface IElement
{
    Guid ContainerId { get; }

    string Description { get; }

    string Name { get; }

    string Type { get; }

    string TypeName { get; }

    Guid VersionId { get; }
}
