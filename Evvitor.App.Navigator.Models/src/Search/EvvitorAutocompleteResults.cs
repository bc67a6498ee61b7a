/*
 * Carries autocomplete suggestions together with an optional coverage figure.
 */
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.Search
{
    public record EvvitorAutocompleteResults
    {
        public double? Coverage { get; init; }
        public IReadOnlyList<EvvitorAutocompleteValue> Values { get; init; }
    }
}
