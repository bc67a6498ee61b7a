/*
 * Two search facet kinds; Value is numbered zero, so it is the default value.
 */
namespace Evvitor.App.Navigator.Models.Search;

public enum EvvitorSearchFacetType
{
    Value,
    Range
}
