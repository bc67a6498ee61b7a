/*
 * Options for a suggest query, including the text, culture, filter, ordering, size, company and
 * tenant.
 */
namespace Evvitor.App.Navigator.Models.Search
{
    /// <summary>
    /// Properties have ordinary setters even though this is a record, so instances can be changed
    /// after creation as well as copied with with-expressions.
    /// </summary>
    public record EvvitorSuggestOptions
    {
        public EvvitorAutocompleteMode AutocompleteMode { get; set; }
        public string CompanyId { get; set; }
        public string Filter { get; set; }
        public int Lcid { get; set; }
        public ViewMode Mode { get; set; }
        public string OrderBy { get; set; }
        public string SearchText { get; set; }
        public string Select { get; set; }
        public int Size { get; set; }
        /// <summary>
        /// Defaults to "sg" unless a caller sets another suggester name.
        /// </summary>
        public string SuggesterName { get; set; } = "sg";
        public string Tenant { get; set; }
    }
}
