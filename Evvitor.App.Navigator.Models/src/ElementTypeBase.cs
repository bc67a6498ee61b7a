/*
 * Element type identifier and name, read from the JSON keys "TypeId" and "TypeName"; equality and
 * hash code depend on Id alone, so names are ignored.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models;

public class ElementTypeBase : IFilterable
{
    [JsonProperty("TypeId")]
    public string? Id { get; set; }

    [JsonProperty("TypeName")]
    public string? Name { get; set; }

    
    public virtual bool Equals(IFilterable? other)
    {
        // Uses the static two-argument object.Equals, so a null other is equal when Id is also
        // null.
        return Equals(Id, other?.Id);
    }

    public override bool Equals(object? obj)
    {
        return obj is ElementTypeBase other && other.Id == Id;
    }

    public override int GetHashCode()
    {
        return Id?.GetHashCode() ?? 0;
    }
}
