/*
 * Generic containers for search results: the result values, facets, total count and coverage, plus
 * a single facet entry typed by its value type.
 */
using Evvitor.App.Navigator.Models.Extensions;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorSearchResults<T>
    {
        public double? Coverage { get; set; }

        /// <summary>
        /// Facets and Values are read-only properties initialized to empty instances, so they are
        /// never null on a new object.
        /// </summary>
        public EvvitorSearchFacetResults Facets { get; } = new EvvitorSearchFacetResults();

        /// <summary>
        /// TotalCount and Coverage are nullable, so an unset count stays distinguishable from a
        /// count of 0.
        /// </summary>
        public long? TotalCount { get; set; }

        public virtual List<EvvitorSearchResult<T>> Values { get; } = new List<EvvitorSearchResult<T>>();
    }

    /// <summary>
    /// Value, From and To all share the type TValue; Count is nullable.
    /// </summary>
    public class EvvitorSearchSimpleFacetResult<TValue>
    {
        public long? Count { get; set; }
        public EvvitorSearchFacetType FacetType { get; set; }
        public TValue From { get; set; }
        public TValue To { get; set; }
        public TValue Value { get; set; }
    }
}
