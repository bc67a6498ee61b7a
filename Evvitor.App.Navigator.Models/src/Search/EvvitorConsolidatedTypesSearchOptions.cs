/*
 * Builds search options that request only consolidated-type facet counts, with languages,
 * versions, people, content and description searching all switched off.
 */
namespace Evvitor.App.Navigator.Models.Search
{
    public record EvvitorConsolidatedTypesSearchOptions : EvvitorSearchOptionsBase
    {
        public EvvitorConsolidatedTypesSearchOptions(string companyId, string tenant, int lcid)
        {
            Size = 0; // by default return no documents
            AllLanguages = false;
            AllVersions = false;
            CompanyId = companyId;
            Tenant = tenant;
            Lcid = lcid;
            SearchForPeoples = false;
            SearchInContent = false;
            SearchInDescriptions = false;
            SearchText = "*";
        }

        /// <summary>
        /// Asks the search for at most 1000 ConsolidatedTypeFacet buckets, in the same
        /// "name,count:N" form used by other options.
        /// </summary>
        public override string Facets => "ConsolidatedTypeFacet,count:1000";
    }
}
