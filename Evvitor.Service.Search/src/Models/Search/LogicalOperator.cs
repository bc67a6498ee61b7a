/*
 * Logical operators for search expressions, with And as the zero default.
 */
namespace Evvitor.Service.Search.Models.Search;

public enum LogicalOperator
{
    And = 0,
    Or = 1,
    Not = 2,
}
