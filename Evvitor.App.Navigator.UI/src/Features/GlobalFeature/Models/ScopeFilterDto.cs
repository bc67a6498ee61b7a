/*
 * A record holding an element id, a name and a type id, compared by value.
 */
namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;

public record ScopeFilterDto(Guid ElementId, string Name, string TypeId);
