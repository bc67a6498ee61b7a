/*
 * Decides whether a group's render information holds only role references, and merges those
 * references into a RoleGrouping. CanAggregate and Aggregate walk the same render entries. Only
 * entries backed by a RelatedDataProvider contribute elements, and each element is keyed by its
 * version id or, failing that, its container id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ProcessJourney.Models.DataGroups;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;
using Evvitor.Base.Components.ViewConfiguration.Models.Groups;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.GroupingFactories;

/// <summary>
/// Groups roles
/// </summary>
public class RoleGroupingFactory : IDataGroupingFactory<IRoleGrouping>
{
    /// <summary>
    /// Group names that qualify even when the providers yield no elements.
    /// </summary>
    private readonly string[] KNOWN_GROUP = ["roles"];
    private const string ROLE_TYPEID = "role";

    /// <inheritdoc />
    public IRoleGrouping Aggregate(IGroup group, IEnumerable<IViewRenderInformation> renderInformation)
    {
        var allRoles = new Dictionary<Guid, RelatedElementRef>();

        foreach (var renderInfo in renderInformation)
        {
            if (renderInfo.DataProvider is not RelatedDataProvider relatedElementDataProvider)
            {
                continue;
            }

            var elements = relatedElementDataProvider.GetValue();
            foreach (var element in elements)
            {
                // Falls back to the container id; if neither parses, the id is Guid.Empty, so all
                // such elements share one entry.
                var roleId = element.GetElementId();
                // A repeated id across providers keeps the element added first.
                if (!allRoles.ContainsKey(roleId))
                {
                    allRoles.Add(roleId, element);
                }
            }
        }

        // Type key and name are taken from one collected element; both are null when no role was
        // found.
        return new RoleGrouping(group, allRoles.Values.FirstOrDefault()?.Type, allRoles.Values.FirstOrDefault()?.TypeName, renderInformation, allRoles.ToImmutableDictionary());
    }

    /// <inheritdoc />
    public bool CanAggregate(IGroup group, IEnumerable<IViewRenderInformation> renderInformation)
    {
        var isRole = false;
        var matchGroup = false;
        foreach (var renderInfo in renderInformation)
        {
            // A single non-related provider rules out the whole group.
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
                // A null element also fails here, since its Type reads as null.
                var isValidType = element?.Type == ROLE_TYPEID;
                if (!isValidType)
                {
                    return false;
                }

                isRole = true;
            }
        }

        // With no render entries the loop never runs, so the result is false even for a known
        // group name.
        return isRole || matchGroup;
    }
}
