/*
 * Holds one autocomplete hit as two strings, QueryPlusText and Text.
 */
namespace Evvitor.Service.Search.Models.Autocomplete;

public record EvvitorAutocompleteValue
{
    public string QueryPlusText { get; init; }

    public string Text { get; init; }
}
