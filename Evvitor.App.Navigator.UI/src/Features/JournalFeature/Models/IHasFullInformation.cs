namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// An element with all its own information and also its relations and links, as the journal's
/// widgets and services take it.
/// </summary>
public interface IHasFullInformation : IHasAllElementInformation, IHasRelations, IHasLinks
{
}
