/*
 * Pairs a selected element id with the list of elements it was chosen from.
 */
namespace Evvitor.Base.Components.ProcessJourney.Models;

public record DetailModalCallbackArgs(Guid SelectedElementId, List<ProcessJourneyRelationElement> AvailableElements);
