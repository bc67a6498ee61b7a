/*
 * Holds the application configuration as an immutable record whose constructor fills the
 * navigation, subscription and details-modal settings with built-in element-type and category
 * lists. A caller using an object initializer replaces any of these defaults, because init setters
 * run after the constructor body.
 */
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.Configuration;

public sealed record Configuration
{
    public Configuration()
    {
        // The request and subscription modal deny lists hold the journal list plus "task" and
        // "globalTask". Each list is frozen into an immutable set, so it cannot be altered after
        // construction.
        this.Navigation = new()
        {
            JournalDenyList = new HashSet<string>
            {
                "evIntermediate",
                "evStart",
                "evEnd",
                "ruleAnd",
                "ruleOr",
                "ruleXor",
                "condition"
            }.ToImmutableHashSet(),
            RequestModalDenyList = new HashSet<string>
            {
                "task",
                "globalTask",
                "evIntermediate",
                "evStart",
                "evEnd",
                "ruleAnd",
                "ruleOr",
                "ruleXor",
                "condition"
            }.ToImmutableHashSet(),
            SubscriptionModalDenyList = new HashSet<string>
            {
                "task",
                "globalTask",
                "evIntermediate",
                "evStart",
                "evEnd",
                "ruleAnd",
                "ruleOr",
                "ruleXor",
                "condition"
            }.ToImmutableHashSet()
        };

        // This replaces the empty Subscriptions object made by the property initializer, which
        // runs before this constructor body.
        this.Subscriptions = new()
        {
            FilterElementTypes = new HashSet<string>
            {
                "location", 
                "orgUnit", 
                "role",
                "tag"
            }.ToImmutableHashSet()
        };
        
        // An immutable list keeps the category order here, unlike the other settings, which are
        // unordered sets.
        this.DetailsModal = new()
        {
            OrderedCategoryAllowList = new List<string>
            {
                "infoDetailContentCategory",
                "detailsDetailContentCategory",
                "gdprDetailContentCategory"
            }.ToImmutableList(),
            GroupDenyList = new HashSet<string>
            {
                "additionalRestApiAttributes"
            }.ToImmutableHashSet(),
            RelationsAsTagsProperties = new HashSet<string>
            {
                "organizationFilters", 
                "locationFilters",
                "tagFilters"
            }.ToImmutableHashSet()
        };
    }

    public CanvasApp CanvasApp { get; init; } = new();

    public Contact Contact { get; init; } = new();

    public DetailsModal DetailsModal { get; init; } = new();

    /// <summary>
    /// It has no initializer, because the constructor always assigns it.
    /// </summary>
    public Navigation Navigation { get; init; }

    public Subscriptions Subscriptions { get; init; } = new();

    public string ThemeUrl { get; init; } = string.Empty;
}
