/*
 * Enumerates flash message kinds: none, success, warning, error, info.
 */
namespace Evvitor.Service.Profile.UI.Components.Models;

public enum FlashMessageType
{
  NONE,
  SUCCESS,
  WARNING,
  ERROR,
  INFO
}
