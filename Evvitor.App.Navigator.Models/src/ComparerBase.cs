/*
 * Base for string comparers that put keys from BaseOrder first, in list order, and sort every
 * other string after them.
 */
namespace Evvitor.App.Navigator.Models;

public abstract class ComparerBase : IComparer<string>
{
    protected abstract List<string> BaseOrder { get; }

    public int Compare(string x, string y)
    {
        // Nulls sort after all non-null strings.
        if (x == null && y == null)
            return 0;
        if (x == null)
            return 1;
        if (y == null)
            return -1;
        var lhs = x.ToLower();
        var rhs = y.ToLower();
        // Both sides are lowered first, so "SO" counts as "so"; two listed keys subtract indexes,
        // e.g. "so" (2) against "p" (0) gives 2.
        if (!BaseOrder.Contains(lhs) && BaseOrder.Contains(rhs)) return 1;
        if (BaseOrder.Contains(lhs) && !BaseOrder.Contains(rhs)) return -1;
        if (!BaseOrder.Contains(lhs) && !BaseOrder.Contains(rhs)) return lhs.CompareTo(rhs);
        return BaseOrder.IndexOf(lhs) - BaseOrder.IndexOf(rhs);
    }
}
