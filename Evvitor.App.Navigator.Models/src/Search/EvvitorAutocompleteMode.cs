namespace Evvitor.App.Navigator.Models.Search;

/// <summary>
/// Specifies the mode of the autocomplete search term
/// </summary>
public enum EvvitorAutocompleteMode {
    /// <summary>
    /// Implicit values, so None is zero and any unset mode means no autocomplete.
    /// </summary>
    None,
    OneTerm,
    TwoTerms,
    OneTermWithContext
}
