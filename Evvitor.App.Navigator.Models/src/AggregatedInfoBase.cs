/*
 * Named group of filterable elements whose equality and hashing go by Name alone, so groups with
 * one name match.
 */
namespace Evvitor.App.Navigator.Models;

public class AggregatedInfoBase<T> : IEquatable<AggregatedInfoBase<T>> where T : IFilterable
{
    public string Name { get; set; }

    public IList<T> Elements { get; set; } = new List<T>();

    /// <summary>
    /// Yields false whenever other or other.Name is null, so two nameless groups never compare
    /// equal.
    /// </summary>
    public virtual bool Equals(AggregatedInfoBase<T> other)
    {
        return other?.Name?.Equals(Name) ?? false;
    }

    public override bool Equals(object obj)
    {
        if (obj is AggregatedInfoBase<T> other)
            return Equals(other);
        return false;
    }

    public override int GetHashCode()
    {
        return Name?.GetHashCode() ?? Elements.GetHashCode();
    }
}
