/*
 * Takes a read-only copy of an element's container and version ids, name, type and description in
 * the constructor, so reassigning the source's properties later leaves this copy unchanged.
 */
using Evvitor.Abstractions.Models.Element;

namespace Evvitor.Service.Profile.UI.Components.Models;

public class ScopeFilterElement : IElement
{
  public ScopeFilterElement(IElement element)
  {
    ContainerId = element.ContainerId;
    Description = element.Description;
    Name = element.Name;
    Type = element.Type;
    TypeName = element.TypeName;
    VersionId = element.VersionId;
  }

  public Guid ContainerId { get; }

  public string Description { get; }

  public string Name { get; }

  public string Type { get; }

  public string TypeName { get; }

  public Guid VersionId { get; }
}
