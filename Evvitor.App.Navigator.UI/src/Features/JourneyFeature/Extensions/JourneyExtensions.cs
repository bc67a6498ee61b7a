/*
 * Maps a process journey parent element onto the UI's generic element record, starting from
 * UiElement.Empty so any field not set here keeps its empty default.
 */
using System.Linq;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Extensions;

public static class JourneyExtensions
{
  public static UiElement ToUiElement(this ProcessJourneyParentElement processJourneyElement)
  {
    return UiElement.Empty with
    {
      Author = processJourneyElement.Author?.ToUserRef(),
      Responsible = processJourneyElement.Responsible?.ToUserRef(),
      ContainerId = processJourneyElement.ContainerId,
      ConsolidatedTypeName = processJourneyElement.ConsolidatedTypeName,
      VersionId = processJourneyElement.VersionId,
      Name = processJourneyElement.Name,
      Type = processJourneyElement.Type,
      TypeName = processJourneyElement.TypeName,
      Url = processJourneyElement.Url,
      RootPath = processJourneyElement.RootPath.ToList<RootPathElement>()
    };
  }
}
