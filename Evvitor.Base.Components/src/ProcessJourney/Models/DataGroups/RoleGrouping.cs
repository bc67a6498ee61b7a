/*
 * Wraps a view grouping together with a table of roles keyed by Guid. It lists those roles, finds
 * a role by version id, and reads a property's display name or short key from the group's own
 * property list. When the property or role is not found, it returns an empty string or null.
 */
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models.Groups;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Service.Search.Models.Documents;
using System.Collections.Immutable;

namespace Evvitor.Base.Components.ProcessJourney.Models.DataGroups;
public class RoleGrouping(IGroup group, string aggregatedTypeKey, string aggregatedTypeName, IEnumerable<IViewRenderInformation> renderInformation, ImmutableDictionary<Guid, RelatedElementRef> allRoles)
    : Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping.ViewGroupingBase(group, aggregatedTypeKey, aggregatedTypeName, renderInformation), IRoleGrouping
{
    /// <summary>
    /// A null role table is replaced with an empty one, so the lookups below never dereference
    /// null.
    /// </summary>
    private ImmutableDictionary<Guid, RelatedElementRef> AllRoles { get; } = allRoles ?? ImmutableDictionary<Guid, RelatedElementRef>.Empty;

    public ImmutableList<RelatedElementRef> GetAllRoles()
        => ImmutableList.ToImmutableList(AllRoles.Values);

    /// <summary>
    /// The property must be one of the group's properties (matched with ==), otherwise the result
    /// is an empty string.
    /// </summary>
    public string GetPropertyDisplayName(IProperty property)
        => Group.Properties.FirstOrDefault(x => x == property)?.DisplayName ?? string.Empty;

    public string GetPropertyShortKey(IProperty property)
        => Group.Properties.FirstOrDefault(x => x == property)?.DetailContentShortKey ?? string.Empty;

    /// <summary>
    /// Scans the role values and parses each VersionId as a Guid instead of using the dictionary
    /// keys, so a VersionId that does not parse throws here.
    /// </summary>
    public RelatedElementRef? GetRole(Guid versionId)
        => AllRoles.Values.FirstOrDefault(x => Guid.Parse(x.VersionId) == versionId);
}
