/*
 * Search match modes; explicit values make Any the zero default.
 */
namespace Evvitor.Service.Search.Models.Search;

public enum EvvitorSearchMode
{
    Any = 0,
    All = 1,
}
