/*
 * Describes a content element that adds a BPMN type, a consolidated type name, an image URL,
 * aggregated links and aggregated related-element references.
 */
using Evvitor.Abstractions.Models.Element;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Models;

public interface IProcessJourneyContentElement : IElement
{
    string BpmnType { get; }
    string ConsolidatedTypeName { get; }
    string ImageUrl { get; }
    IEnumerable<LinkRef> AggregatedLinks { get; }
    IEnumerable<RelatedElementRef> AggregatedRelations { get; }
}
