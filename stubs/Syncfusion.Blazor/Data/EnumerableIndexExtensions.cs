// Stand-in for Syncfusion.Blazor.Data: the position lookup the app calls on read-only collections.
namespace Syncfusion.Blazor.Data;

/// <summary>Finds an item's position in any sequence.</summary>
public static class EnumerableIndexExtensions
{
    /// <summary>
    /// The zero-based position of this very instance (compared by reference, not by value) in
    /// <paramref name="source"/>; -1 when it is absent or null.
    /// </summary>
    public static int IndexOf<T>(this IEnumerable<T> source, T item) where T : class
    {
        int index = 0;
        foreach (T element in source)
        {
            if (item is not null && ReferenceEquals(element, item))
            {
                return index;
            }

            index++;
        }

        return -1;
    }
}
