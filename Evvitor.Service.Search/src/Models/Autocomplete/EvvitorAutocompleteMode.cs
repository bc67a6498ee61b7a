/*
 * Autocomplete modes with explicit numeric values, so None is the zero default.
 */
namespace Evvitor.Service.Search.Models.Autocomplete;

public enum EvvitorAutocompleteMode
{
    None = 0,
    OneTerm = 1,
    TwoTerms = 2,
    OneTermWithContext = 3,
}
