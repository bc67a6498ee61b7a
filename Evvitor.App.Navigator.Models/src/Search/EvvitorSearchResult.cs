/*
 * Wraps one search hit: the deserialized document, an optional relevance score, and highlight
 * fragments keyed by string.
 */
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorSearchResult<T>
    {
        public T Document { get; set; }

        /// <summary>
        /// Highlights is created empty and has no setter, so it is never null even when the hit has
        /// no highlights.
        /// </summary>
        public Dictionary<string, List<string>> Highlights { get; } = new Dictionary<string, List<string>>();

        public double? Score { get; set; }
    }
}
