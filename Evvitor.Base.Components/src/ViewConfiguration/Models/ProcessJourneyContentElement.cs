/*
 * An init-only data holder for a process-journey content element. The link and relation
 * collections default to empty, so they can be enumerated without a null check. The other
 * reference properties may stay null unless they are set.
 */
using Evvitor.Abstractions.Models.Element;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ViewConfiguration.Models;
public class ProcessJourneyContentElement : IProcessJourneyContentElement
{
    public IEnumerable<LinkRef> AggregatedLinks { get; init; } = [];
    public IEnumerable<RelatedElementRef> AggregatedRelations { get; init; } = [];
    public string? BpmnType { get; init; }
    public string ConsolidatedTypeName { get; init; } = default!;
    public Guid ContainerId { get; init; }
    public string? Description { get; init; }
    public string? ImageUrl { get; init; }
    public string? Name { get; init; } = default!;
    public string? Type { get; init; }
    public string TypeName { get; init; } = default!;
    public Guid VersionId { get; init; }
}
