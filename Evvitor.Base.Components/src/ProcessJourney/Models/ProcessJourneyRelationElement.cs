/*
 * An element record used for related elements in a process journey. Its attachments are derived
 * from the aggregated links.
 */
using Evvitor.Abstractions.Models.Element;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Models;
public record ProcessJourneyRelationElement : IElement
{
    public IEnumerable<LinkRef> AggregatedLinks { get; init; } = [];
    public string? BpmnType { get; init; }
    public string ConsolidatedTypeName { get; init; } = default!;
    public Guid ContainerId { get; init; }
    public string? Description { get; init; }
    public string Name { get; init; } = default!;
    public string? Type { get; init; }
    public string TypeName { get; init; } = default!;
    public Guid VersionId { get; init; }

    /// <summary>
    /// Keeps links whose Property is "viewerLinks" in any letter case; links with a null Property
    /// are dropped. The result is sorted by title, then by URL.
    /// </summary>
    public IOrderedEnumerable<LinkRef> GetAttachments()
        => AggregatedLinks
            .Where(x => x.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false)
            .OrderBy(x => x.Title)
            .ThenBy(x => x.Url);
}
