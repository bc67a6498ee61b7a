/*
 * Process journey data, with each call scoped by tenant and company: the parent element, its
 * content elements, relations between elements, and tasks of containers, filtered by type names.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

namespace Evvitor.App.Navigator.UI.Services;

public interface IJourneyService
{
    Task<ImmutableList<ProcessJourneyContentElement>> GetProcessJourneyContentElements(Guid elementId,
        string tenantId,
        string companyId, string[] types);

    Task<ProcessJourneyParentElement> GetProcessJourneyParentElement(Guid elementId, string tenantId,
        string companyId);

    /// <summary>
    /// Types is optional here, but it is required for content elements and tasks.
    /// </summary>
    Task<ImmutableList<ProcessJourneyRelation>> GetProcessJourneyRelations(IEnumerable<Guid> elementIds,
        string tenantId, string companyId, string[]? types = null);

    Task<ImmutableList<ProcessJourneyTask>> GetProcessJourneyTasks(IEnumerable<Guid> containerIds, string tenantId,
        string companyId, string[] types);
}
