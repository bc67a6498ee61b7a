using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// A paging instance.
/// </summary>
public record Paging()
{
    /// <summary>
    /// The maximum page size.
    /// </summary>
    public int PageSize { get; init; }

    /// <summary>
    /// The current page number.
    /// </summary>
    public int Page { get; init; }
}
