/*
 * Search options that always restrict results to the current version.
 */
using Evvitor.App.Navigator.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

public record ProcessJourneySearchOptions : EvvitorSearchOptionsBase
{
  public override bool? IsCurrentVersion => new bool?(true);
}
