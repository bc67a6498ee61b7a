/*
 * Positional record of autocomplete inputs with settable defaults: OneTerm mode, a nullable Size
 * of eight and suggester name "sg".
 */
namespace Evvitor.App.Navigator.Models.Search;

public record EvvitorAutocompleteOptions(string CompanyId, string Tenant, int Lcid, string SearchText)
{
    public EvvitorAutocompleteMode AutocompleteMode { get; set; } = EvvitorAutocompleteMode.OneTerm;


    public string Filter { get; set; }

    public ViewMode Mode { get; set; }

    public int? Size { get; set; } = 8;
    public string SuggesterName { get; set; } = "sg";
}
