/*
 * Lists four scope kinds; the value component maps each to a search type.
 */
namespace Evvitor.Service.Profile.UI.Components.Models;

public enum ScopeFilterType
{
  Role,
  Location,
  Organization,
  Tag,
}
