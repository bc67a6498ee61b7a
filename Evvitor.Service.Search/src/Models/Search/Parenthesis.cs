/*
 * Marks opening or closing a group; None, the zero default, marks neither.
 */
namespace Evvitor.Service.Search.Models.Search;

public enum Parenthesis
{
    None = 0,
    Open = 1,
    Close = 2,
}
