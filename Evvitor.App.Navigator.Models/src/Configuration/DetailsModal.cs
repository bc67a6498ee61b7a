using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.Configuration;

/// <summary>
/// Init-only record, so a changed copy is made with a with expression. Each list defaults to empty,
/// never null, so an absent setting hides nothing and leaves the category order unchanged.
/// </summary>
public sealed record DetailsModal
{
    /// <summary>
    /// An enumerable of all categories that are whitelisted. The categories will be displayed in the specific order,
    /// if any categories are found. If there are any categories that are not in the whitelist, they will be displayed
    /// after the whitelisted categories.
    /// </summary>
    public ImmutableList<string> OrderedCategoryAllowList { get; init; } = [];

    /// <summary>
    /// An enumerable of all groups that are denied. The groups will not get displayed,
    /// if any groups are found that match an entry in the denylist.
    /// </summary>
    public ImmutableHashSet<string> GroupDenyList { get; init; } = [];
    
    /// <summary>
    /// An enumerable of any relation property that will be displayed as tags on the element in the list as well. 
    /// </summary>
    public ImmutableHashSet<string> RelationsAsTagsProperties { get; init; } = [];
}
