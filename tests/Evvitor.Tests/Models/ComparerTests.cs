/*
 * Checks the list-ordered comparers by sorting small string lists and by calling Compare directly.
 * Listed keys sort in their list order without regard to case, unlisted keys follow
 * alphabetically, and null sorts last. Compare returns the difference of the two list positions,
 * not just its sign.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.Tests.Models;

/// <summary>
/// The comparers on ComparerBase: listed keys in list order, unlisted ones after them
/// alphabetically, nulls last, all case-insensitively.
/// </summary>
public class ComparerTests
{
    [Fact]
    public void ApplicationComparer_SortsListedFirstThenUnlistedThenNulls()
    {
        // "p", "Si" and "SO" are listed keys; "b" and "x" are unlisted; null is last of all.
        var values = new List<string> { null, "x", "SO", "b", "p", "Si" };

        values.Sort(new ApplicationComparer());

        Assert.Equal(new[] { "p", "Si", "SO", "b", "x", null }, values);
    }

    [Fact]
    public void ComparerBase_GivesTheDifferenceOfListPositions()
    {
        var comparer = new ApplicationComparer();

        // "so" sits two positions after "p" in the list, so the result is 2 rather than 1.
        Assert.Equal(2, comparer.Compare("so", "p"));
        // Case is ignored, so "P" and "p" share a position.
        Assert.Equal(0, comparer.Compare("P", "p"));
        Assert.Equal(0, comparer.Compare(null, null));
    }

    [Fact]
    public void TheOtherComparers_FollowTheirOwnOrder()
    {
        var inputOutput = new List<string> { "o", "i" };
        // Expected order: r, a, s, c, i.
        var roleAndGroup = new List<string> { "i", "c", "s", "a", "r" };
        var types = new List<string> { "system", "inout", "group", "role" };

        inputOutput.Sort(new InputOutputComparer());
        roleAndGroup.Sort(new RoleAndGroupComparer());
        types.Sort(new TypeComparer());

        Assert.Equal(new[] { "i", "o" }, inputOutput);
        Assert.Equal(new[] { "r", "a", "s", "c", "i" }, roleAndGroup);
        Assert.Equal(new[] { "role", "group", "inout", "system" }, types);
    }
}
