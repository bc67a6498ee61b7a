/*
 * Holds two immutable lists of user references, authors and responsibles, and each list starts
 * empty rather than null.
 */
using Evvitor.App.Navigator.Models;

using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Models;

public record Assignees()
{
    public ImmutableList<UserRef> Authors { get; init; } = ImmutableList.Create<UserRef>();
    public ImmutableList<UserRef> Responsibles { get; init; } = ImmutableList.Create<UserRef>();
}
