/*
 * Receives facet buckets from a search response, with one list per facet field. Simple facets
 * carry string or DateTime values. Complex facets carry ConsolidatedTypeFacet, ElementRef or
 * UserRef values, each parsed from its JSON text by the complex result's ValueString. Every list
 * is created empty and has no setter, so a facet missing from the response reads as an empty list
 * rather than null. Most properties bind by their own name; three bind to explicit
 * slash-containing keys instead.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorSearchFacetResults
    {
        public List<EvvitorSearchSimpleFacetResult<string>> Area { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<string>> AreaName { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<System.DateTime>> ChangedOn { get; } = new List<EvvitorSearchSimpleFacetResult<System.DateTime>>();

        /// <summary>
        /// Each bucket here is parsed into a ConsolidatedTypeFacet; requesting this facet through
        /// options only adds entries, it never changes the list's type.
        /// </summary>
        public List<EvvitorSearchComplexFacetResult<ConsolidatedTypeFacet>> ConsolidatedTypeFacet { get; } = new List<EvvitorSearchComplexFacetResult<ConsolidatedTypeFacet>>();

        public List<EvvitorSearchSimpleFacetResult<System.DateTime>> CreatedOn { get; } = new List<EvvitorSearchSimpleFacetResult<System.DateTime>>();

        public List<EvvitorSearchSimpleFacetResult<string>> Facet { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<string>> FacetName { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<string>> Keyphrases { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        /// <summary>
        /// The location, organization, role and tag facets all share ElementRef as their value
        /// type, so their buckets look alike and differ only by the list they land in.
        /// </summary>
        public List<EvvitorSearchComplexFacetResult<ElementRef>> LocationsFacet { get; } = new List<EvvitorSearchComplexFacetResult<ElementRef>>();

        public List<EvvitorSearchComplexFacetResult<ElementRef>> OrganizationsFacet { get; } = new List<EvvitorSearchComplexFacetResult<ElementRef>>();

        /// <summary>
        /// This is the only facet typed with UserRef rather than ElementRef.
        /// </summary>
        public List<EvvitorSearchComplexFacetResult<UserRef>> ParticipantsFacet { get; } = new List<EvvitorSearchComplexFacetResult<UserRef>>();

        /// <summary>
        /// Binds to the literal key "AggregatedReverseRelations/RelationName". The slash is part of
        /// the key name and does not mark a nested path.
        /// </summary>
        [JsonProperty("AggregatedReverseRelations/RelationName")]
        public List<EvvitorSearchSimpleFacetResult<string>> RelationName { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<System.DateTime>> ReleasedOn { get; } = new List<EvvitorSearchSimpleFacetResult<System.DateTime>>();

        /// <summary>
        /// Binds to "AggregatedRelations/RelationName", so this property's name and its JSON key
        /// differ. Renaming the property leaves the binding unchanged; only the attribute decides
        /// it.
        /// </summary>
        [JsonProperty("AggregatedRelations/RelationName")]
        public List<EvvitorSearchSimpleFacetResult<string>> ReverseRelationName { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchComplexFacetResult<ElementRef>> RolesFacet { get; } = new List<EvvitorSearchComplexFacetResult<ElementRef>>();

        public List<EvvitorSearchSimpleFacetResult<string>> State { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<string>> StateName { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<string>> Stereotype { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<string>> StereotypeName { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchComplexFacetResult<ElementRef>> TagsFacet { get; } = new List<EvvitorSearchComplexFacetResult<ElementRef>>();

        public List<EvvitorSearchSimpleFacetResult<string>> Type { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<string>> TypeName { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();

        public List<EvvitorSearchSimpleFacetResult<System.DateTime>> ValidFrom { get; } = new List<EvvitorSearchSimpleFacetResult<System.DateTime>>();

        /// <summary>
        /// Binds to the literal key "ValidFromInfo/Value", which keeps it separate from the plain
        /// ValidFrom facet above.
        /// </summary>
        [JsonProperty("ValidFromInfo/Value")]
        public List<EvvitorSearchSimpleFacetResult<System.DateTime>> ValidFromInfoValue { get; } = new List<EvvitorSearchSimpleFacetResult<System.DateTime>>();

        public List<EvvitorSearchSimpleFacetResult<System.DateTime>> ValidUntil { get; } = new List<EvvitorSearchSimpleFacetResult<System.DateTime>>();

        public List<EvvitorSearchSimpleFacetResult<string>> Version { get; } = new List<EvvitorSearchSimpleFacetResult<string>>();
    }
}
