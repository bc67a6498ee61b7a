/*
 * Decides whether a group's render information holds only best-practice task references, and
 * merges them into a TaskGrouping keyed by version id. CanAggregate rejects the group on any
 * non-related provider or non-task element. Aggregate collects elements from the related
 * providers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ProcessJourney.Models.DataGroups;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;
using Evvitor.Base.Components.ViewConfiguration.Models.Groups;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.GroupingFactories;

/// <summary>
/// Groups Tasks
/// </summary>
public class TaskGroupingFactory : IDataGroupingFactory<ITaskGrouping>
{
    /// <summary>
    /// Group name that qualifies even when the providers yield no elements; it is the same string
    /// as the task type id.
    /// </summary>
    private readonly string[] KNOWN_GROUP = ["bestPracticeTask"];
    private const string TASK_TYPEID = "bestPracticeTask";

    /// <inheritdoc />
    public ITaskGrouping Aggregate(IGroup group, IEnumerable<IViewRenderInformation> renderInformation)
    {
        var allTasks = new Dictionary<Guid, RelatedElementRef>();

        foreach (var renderInfo in renderInformation)
        {
            // Unlike in CanAggregate, a non-related provider is skipped here rather than treated
            // as a failure.
            if (renderInfo.DataProvider is not RelatedDataProvider relatedElementDataProvider)
            {
                continue;
            }

            var elements = relatedElementDataProvider.GetValue();
            foreach (var element in elements)
            {
                // Only the version id is used, with no container-id fallback: an element whose
                // VersionId does not parse is dropped, and a repeated id keeps the first element.
                if (Guid.TryParse(element.VersionId, out var id) && !allTasks.ContainsKey(id))
                {
                    allTasks.Add(id, element);
                }
            }
        }

        // Type key and name come from one collected task and are null when none was kept.
        return new TaskGrouping(group, allTasks.Values.FirstOrDefault()?.Type, allTasks.Values.FirstOrDefault()?.TypeName, renderInformation, allTasks.ToImmutableDictionary());
    }

    /// <inheritdoc />
    public bool CanAggregate(IGroup group, IEnumerable<IViewRenderInformation> renderInformation)
    {
        // Set once any task element is seen; a group whose providers are all empty relies on the
        // name match instead.
        var isIntent = false;
        var matchGroup = false;
        foreach (var renderInfo in renderInformation)
        {
            if (renderInfo.DataProvider is not RelatedDataProvider relatedElementDataProvider)
            {
                return false;
            }

            if (KNOWN_GROUP.Contains(group.Name))
            {
                matchGroup = true;
            }

            var elements = relatedElementDataProvider.GetValue();
            foreach (var element in elements)
            {
                // A null element reads as a null Type and so fails the check.
                var isValidType = element?.Type == TASK_TYPEID;
                if (!isValidType)
                {
                    return false;
                }

                isIntent = true;
            }
        }

        // Empty render information yields false, because matchGroup is only set inside the loop.
        return isIntent || matchGroup;
    }
}
