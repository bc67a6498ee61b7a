/*
 * Collects suggest results and autocomplete values with an optional coverage figure.
 */
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorSuggestResults<T>
    {
        /// <summary>
        /// Both lists start empty and have no setter, so callers fill them in place.
        /// </summary>
        public List<EvvitorAutocompleteValue> AutocompleteValues { get; } = new ();
        public double? Coverage { get; set; }
        public List<EvvitorSuggestResult<T>> Results { get; } = new ();
    }
}
