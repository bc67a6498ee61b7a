using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models.Groups;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Models.DataGroups;

/// <summary>
/// Provides metadata about task grouping such as id, title, content tags and available properties for details rendering
/// and content data.
/// </summary>
public class TaskGrouping(
    IGroup group,
    string aggregatedTypeKey,
    string aggregatedTypeName,
    IEnumerable<IViewRenderInformation> renderInformation,
    ImmutableDictionary<Guid, RelatedElementRef> allTasks)
    : ViewGroupingBase(group, aggregatedTypeKey, aggregatedTypeName, renderInformation), ITaskGrouping
{
    /// <summary>
    /// A null dictionary becomes empty, so the getters below never dereference null and simply
    /// return empty lists.
    /// </summary>
    private ImmutableDictionary<Guid, RelatedElementRef> AllTasks { get; } = allTasks
                                                                          ?? ImmutableDictionary<Guid, RelatedElementRef>.Empty;

    /// <summary>
    /// Gets all aggregated tasks as immutable list.
    /// </summary>
    /// <returns>The aggregated tasks.</returns>
    public ImmutableList<RelatedElementRef> GetAllTasks()
    {
        // Order follows the dictionary's internal hashing, not insertion or name; use
        // GetFilteredTasks with an empty filter for name order.
        return AllTasks.Values.ToImmutableList();
    }

    /// <summary>
    /// Gets all aggregated filtered tasks as immutable list.
    /// </summary>
    /// <param name="textFilter">Optional. Text to filter tasks.</param>
    /// <returns>The filtered aggregated tasks.</returns>
    public ImmutableList<RelatedElementRef> GetFilteredTasks(string textFilter)
    {
        // Null, empty or whitespace-only filters mean "no filter", so every task is returned,
        // still sorted by name.
        if (string.IsNullOrWhiteSpace(textFilter))
        {
            return AllTasks.Values.OrderBy(o => o.Name).ToImmutableList();
        }

        // Tasks with a null name never match a non-empty filter; matching ignores case, so "Rev"
        // finds "review".
        var tasks = AllTasks.Values.Where(x => x.Name?.Contains(textFilter, StringComparison.OrdinalIgnoreCase) ?? false);
        return tasks.OrderBy(o => o.Name).ToImmutableList();
    }

    /// <summary>
    /// Gets a single property display name used in UI to display names.
    /// </summary>
    /// <param name="property">The proerty.</param>
    /// <returns>The display name</returns>
    public string GetPropertyDisplayName(IProperty property)
    {
        // Matching uses ==, which is reference equality unless IProperty's implementation
        // overloads it; a property not in the group yields an empty string rather than null.
        return Group.Properties.FirstOrDefault(x => x == property)?.DisplayName ?? string.Empty;
    }

    /// <summary>
    /// Gets a single property short key to determine the corresponding data property.
    /// </summary>
    /// <param name="property">The proerty.</param>
    /// <returns>The short key for data property</returns>
    public string GetPropertyShortKey(IProperty property)
    {
        // Same lookup as the display name; an empty string tells callers there is no matching data
        // property.
        return Group.Properties.FirstOrDefault(x => x == property)?.DetailContentShortKey ?? string.Empty;
    }

    /// <summary>
    /// Gets a task relation element.
    /// </summary>
    /// <param name="versionId">The version id of the task.</param>
    /// <returns>The task element.</returns>
    public RelatedElementRef GetTask(Guid versionId)
    {
        // Scans every task, so this is linear in the number of tasks; Guid.Parse throws on a value
        // that does not parse as a Guid.
        return AllTasks.Values.FirstOrDefault(x => Guid.Parse(x.VersionId) == versionId);
    }
}
