/*
 * Presents process-journey element fields as typed properties over the dictionary-backed view
 * element. Each property reads through GetValue and writes through the indexer, using its own name
 * as the key. As a result, the entries and the properties share the same storage.
 */
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ViewConfiguration.Models;
public class ProcessJourneyElementDictionary : ViewElementDictionary, IProcessJourneyContentElement
{
    public IEnumerable<LinkRef> AggregatedLinks {
        get => GetValue<IEnumerable<LinkRef>>(nameof(AggregatedLinks))!;
        init => this[nameof(AggregatedLinks)] = value;
    }

    public string BpmnType {
        get => GetValue<string>(nameof(BpmnType))!;
        init => this[nameof(BpmnType)] = value;
    }

    public string ConsolidatedTypeName {
        get => GetValue<string>(nameof(ConsolidatedTypeName))!;
        init => this[nameof(ConsolidatedTypeName)] = value;
    }

    public string ImageUrl {
        get => GetValue<string>(nameof(ImageUrl))!;
        init => this[nameof(ImageUrl)] = value;
    }

    /// <summary>
    /// The interface's relation list is answered by the base class's AggregatedRelations rather
    /// than by a separate dictionary entry.
    /// </summary>
    IEnumerable<RelatedElementRef> IProcessJourneyContentElement.AggregatedRelations
        => base.AggregatedRelations;
}
