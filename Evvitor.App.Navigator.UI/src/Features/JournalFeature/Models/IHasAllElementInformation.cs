using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// What an element shows of itself: its names and types, its text, path and image, its version
/// dates and state, and the people assigned to it. An entry of a version history is one.
/// </summary>
public interface IHasAllElementInformation : IHasEssentialElementInformation, IHasDescriptiveElementInformation,
    IHasVersionInfo, IHasAssignees, IHasImageInformation
{
}
