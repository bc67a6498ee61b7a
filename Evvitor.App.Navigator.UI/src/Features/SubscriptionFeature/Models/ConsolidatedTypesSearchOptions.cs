/*
 * Limits the inherited consolidated-type search to current versions, requests
 * ConsolidatedTypeFacet with a count of 1000, and does not restrict results to versionable
 * elements.
 */
using Evvitor.App.Navigator.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

public record ConsolidatedTypesSearchOptions : EvvitorConsolidatedTypesSearchOptions
{
    public ConsolidatedTypesSearchOptions(string companyId, string tenant, int lcid) : base(companyId, tenant, lcid)
    {
        IsCurrentVersion = true;
    }

    public override string Facets => "ConsolidatedTypeFacet,count:1000";

    public override bool SearchOnlyForVersionableElements => false;
}
