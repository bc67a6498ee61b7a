using Evvitor.Abstractions.Models.Element;
using Evvitor.Service.Profile.UI.Components.Models;

namespace Evvitor.Service.Profile.UI.Components.Extensions;

/// <summary>
/// Extensions for copying scope filter elements.
/// </summary>
public static class ScopeFilterExtensions
{
  /// <summary>
  /// Creates a copy on IElement interface IAbstract<see cref="IElement"/> into a new ScopeFilterElement Class Name.
  /// </summary>
  /// <param name="source">Instance of IElement interface.</param>
  public static ScopeFilterElement GetCopy(this IElement source)
  {
    // Copies the IElement values into a new ScopeFilterElement rather than returning the source.
    return new(source);
  }

  /// <summary>
  /// Creates a copy of each ScopeFilterElement into a new ScopeFilterElement Class Name.
  /// </summary>
  /// <param name="source">IEnumerable of ScopeFilterElement.</param>
  /// <returns>List of ScopeFilterElement Class.</returns>
  public static List<ScopeFilterElement> GetCopy(this IEnumerable<ScopeFilterElement> source)
  {
    // Every item becomes a new instance, so adding to or removing from the returned list does not
    // alter the source collection.
    return source.Select(x => x.GetCopy()).ToList();
  }
}
