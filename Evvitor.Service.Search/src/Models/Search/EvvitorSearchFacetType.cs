/*
 * Facet kinds, value or range, with Value as the zero default.
 */
namespace Evvitor.Service.Search.Models.Search;

public enum EvvitorSearchFacetType
{
    Value = 0,
    Range = 1,
}
