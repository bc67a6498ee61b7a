namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// The element the architecture element journal shows; it needs nothing beyond the basic journal
/// element.
/// </summary>
public interface IArchitectureElementJournalElement : IBasicJournalElement
{
}
