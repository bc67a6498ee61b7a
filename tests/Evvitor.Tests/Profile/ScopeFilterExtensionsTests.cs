/*
 * Checks that GetCopy on an element copies all six compared properties into a new object. GetCopy
 * on a list gives a separate list of new element objects.
 */
using Evvitor.Service.Profile.UI.Components.Extensions;
using Evvitor.Service.Profile.UI.Components.Models;

namespace Evvitor.Tests.Profile;

/// <summary>
/// Copies of scope filter elements.
/// </summary>
public class ScopeFilterExtensionsTests
{
    [Fact]
    public void GetCopy_CopiesEachElementIntoANewElementAndList()
    {
        var source = new TestElement(Guid.NewGuid(), "Plant", "location");

        var copy = source.GetCopy();
        var list = new List<ScopeFilterElement> { copy };
        var listCopy = list.GetCopy();
        // Adding to the copied list must leave the source list at its single element.
        listCopy.Add(copy);

        Assert.Equal((source.ContainerId, source.Description, source.Name, source.Type, source.TypeName, source.VersionId),
            (copy.ContainerId, copy.Description, copy.Name, copy.Type, copy.TypeName, copy.VersionId));
        Assert.Single(list);
        Assert.NotSame(copy, listCopy[0]);
        Assert.Equal(copy.VersionId, listCopy[0].VersionId);
    }
}
