/*
 * Pairs an element type with its display type name.
 */
namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

public record ProcessJourneySimplifiedType
{
  public string Type { get; init; }

  public string TypeName { get; init; }
}
