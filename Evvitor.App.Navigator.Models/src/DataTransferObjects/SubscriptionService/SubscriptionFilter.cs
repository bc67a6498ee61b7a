using System.ComponentModel.DataAnnotations;
using c = System.Collections.Generic;
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// Represents the data of the services filter section.
/// </summary>
public record SubscriptionFilter()
{
    /// <summary>
    /// The author ids.
    /// </summary>
    [MaxLength(length: 1000, ErrorMessage = $"Maximum elements for {nameof(AuthorIds)} is 1000.")]
    public System.Collections.Immutable.ImmutableList<string> AuthorIds { get; init; } =
        System.Collections.Immutable.ImmutableList<string>.Empty;

    /// <summary>
    /// The element types.
    /// </summary>
    [MaxLength(length: 1000, ErrorMessage = $"Maximum elements for {nameof(ElementTypes)} is 1000.")]
    public System.Collections.Immutable.ImmutableList<string> ElementTypes { get; init; } =
        System.Collections.Immutable.ImmutableList<string>.Empty;

    /// <summary>
    /// The responsible ids.
    /// </summary>
    [MaxLength(length: 1000, ErrorMessage = $"Maximum elements for {nameof(ResponsibleIds)} is 1000.")]
    public System.Collections.Immutable.ImmutableList<string> ResponsibleIds { get; init; } =
        System.Collections.Immutable.ImmutableList<string>.Empty;

    /// <summary>
    /// The search text.
    /// </summary>
    [MaxLength(length: 1000, ErrorMessage = $"Maximum elements for {nameof(SearchText)} is 1000 characters.")]
    public string SearchText { get; init; } = string.Empty;

    /// <summary>
    /// The lower boundary (inclusive) for valid from.
    /// </summary>
    public DateTime? ValidFromLower { get; set; }

    /// <summary>
    /// The upper boundary (exclusive) for valid from.
    /// </summary>
    public DateTime? ValidFromUpper { get; set; }

    /// <summary>
    /// The maximum number of subscriptions to return.
    /// </summary>
    public int Top { get; init; }
}
