using Evvitor.Abstractions.Models.Element;

namespace Evvitor.Abstractions.Skills.ElementSearch;

/// <summary>
/// An element whose values are held as dictionary entries keyed by field name.
/// </summary>
public interface IElementDictionary : IElement, IDictionary<string, object>
{
}
