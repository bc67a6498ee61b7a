/*
 * Carries element search criteria with paging and sorting; ValidFrom is init-only and can't be
 * changed once the object is built.
 */
namespace Evvitor.App.Navigator.Models;

public class FindElementsQueryModel
{
    public string? Assignees { get; set; }
    public string? ElementTypes { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
    public string? SearchTerm { get; set; }
    public string? Stereotypes { get; set; }
    public DateTime? ValidFrom { get; init; }
    public SortBy SortBy { get; set; }
}
