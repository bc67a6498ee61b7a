/*
 * Immutable filter entry pairing a facet name with a type id.
 */
namespace Evvitor.App.Navigator.Models;

public record TypeOfInformationFilterModel(string FacetName, string TypeId);
