namespace Evvitor.Service.Search.Models.Autocomplete;

/// <summary>
/// Defines the data structure for results of a call to any search service's
/// Autocomplete API.
/// </summary>
public record EvvitorAutocompleteResults
{
    /// <summary>
    /// Gets the percentage coverage the set total hit instances.
    /// </summary>
    public double? Coverage { get; init; }

    /// <summary>
    /// Gets the proposed suggestions for the performed Autocomplete search.
    /// </summary>
    public IReadOnlyList<EvvitorAutocompleteValue>? Values { get; init; }
}
