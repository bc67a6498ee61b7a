/*
 * Holds a single autocomplete suggestion as two strings.
 */
namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorAutocompleteValue
    {
        public string QueryPlusText { get; set; }
        public string Text { get; set; }
    }
}
