/*
 * Holds the state of a relation widget with two tabs, RESOURCES and OCCURS_IN. Most per-tab data
 * lives in dictionaries keyed by tab id. Search args, visibility, relation names and type filters
 * start with entries for both tabs, while pages, counts and relations start with no entries.
 * ActiveTabId chooses which search args apply, and the widget counts as visible when at least one
 * tab is.
 */
using Evvitor.App.Navigator.Models;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models
{
    public class RelationWidgetViewModel
    {
        /// <summary>
        /// The two tab keys that seed the per-tab dictionaries below.
        /// </summary>
        public static readonly string OCCURS_IN = "occursIn";

        /// <summary>
        /// Default page size, which RelationWidgetSearchArgs.PageSize also uses.
        /// </summary>
        public static readonly int PAGE_SIZE = 20;

        public static readonly string RESOURCES = "resources";

        /// <summary>
        /// Falls back to fresh default args when the active tab has no entry or a null entry, for
        /// example when ActiveTabId is neither seeded key. The result is therefore never null.
        /// </summary>
        public RelationWidgetSearchArgs ActiveTabSearchArgs => SearchArgs.GetValueOrDefault(ActiveTabId) ?? new RelationWidgetSearchArgs();

        public string ActiveTabId { get; set; } = RESOURCES;

        /// <summary>
        /// Starts with no tab keys, so using the indexer before an entry is added throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, int> CurrentPages { get; set; } = new Dictionary<string, int>();

        public Dictionary<string, int> InitialTotalCount { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// Both tabs start hidden, so IsWidgetVisible stays false until some entry is set to true.
        /// </summary>
        public Dictionary<string, bool> IsTabVisible { get; set; } = new Dictionary<string, bool>()
        {
            {RESOURCES, false},
            {OCCURS_IN, false}
        };

        public Dictionary<string, ImmutableList<string>> RelationNames { get; set; } = new Dictionary<string, ImmutableList<string>>()
        {
            {RESOURCES, ImmutableList<string>.Empty},
            {OCCURS_IN, ImmutableList<string>.Empty}
        };

        /// <summary>
        /// Starts empty like CurrentPages and the count dictionaries, so reading an unset tab
        /// through the indexer throws.
        /// </summary>
        public Dictionary<string, IEnumerable<IHasFullInformation>> Relations { get; set; } = new Dictionary<string, IEnumerable<IHasFullInformation>>();

        public Dictionary<string, RelationWidgetSearchArgs> SearchArgs { get; set; } = new Dictionary<string, RelationWidgetSearchArgs>()
        {
            {RESOURCES, new RelationWidgetSearchArgs()},
            {OCCURS_IN, new RelationWidgetSearchArgs()}
        };

        public SortBy SortBy { get; set; } = SortBy.Default;

        public SortOrder SortOrder { get; set; }

        public Dictionary<string, int> TotalCount { get; set; } = new Dictionary<string, int>();

        public Dictionary<string, HashSet<TypeOfInformationFilterModel>> TypesOfInformationFilter { get; set; } = new Dictionary<string, HashSet<TypeOfInformationFilterModel>>()
        {
            {RESOURCES, new HashSet<TypeOfInformationFilterModel>()},
            {OCCURS_IN, new HashSet<TypeOfInformationFilterModel>()}
        };

        /// <summary>
        /// True when any tab entry is true. An empty dictionary gives false.
        /// </summary>
        public bool IsWidgetVisible => IsTabVisible.Any(x => x.Value);
    }
}
