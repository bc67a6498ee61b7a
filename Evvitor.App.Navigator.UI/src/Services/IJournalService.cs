/*
 * Loads journal data scoped by tenant and company: child and content elements, trainings, forward
 * and reverse relations, and the attachments of relations.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

namespace Evvitor.App.Navigator.UI.Services;

public interface IJournalService
{
    Task<ImmutableList<JournalElement>> GetChildElementsAsync(string tenantId, string companyId,
        IHasFullInformation element);

    Task<ImmutableList<JournalElement>> GetContentAsync(string tenantId, string companyId,
        IHasFullInformation element, IEnumerable<string> taskTypes);

    Task<ImmutableList<LinksElement>> GetRelationAttachmentsAsync(string tenantId, string companyId,
        IdentifiableElement[] relations,
        int batchSize);

    /// <summary>
    /// Has the same parameters as GetReverseRelationsAsync, so one args object and one area list
    /// can drive both directions.
    /// </summary>
    Task<RelationsResult> GetRelationsAsync(string tenantId, string companyId, RelationWidgetSearchArgs args,
        IHasFullInformation element, IEnumerable<string> supportedAreas);

    Task<RelationsResult> GetReverseRelationsAsync(string tenantId, string companyId, RelationWidgetSearchArgs args,
        IHasFullInformation element, IEnumerable<string> supportedAreas);

    /// <summary>
    /// The result is nullable. Tasks is optional, so callers can pass tasks they have already
    /// loaded, or none.
    /// </summary>
    Task<ImmutableList<JournalElement>?> GetTrainingsAsync(string tenantId, string companyId,
        IHasFullInformation element,
        IEnumerable<JournalElement>? tasks = null);
}
