/*
 * Preset options for a facet-only query: wildcard text, zero Size, people, content and description
 * search off, and ConsolidatedTypeFacet capped at 1000 values.
 */
namespace Evvitor.Service.Search.Models.Search;

public record EvvitorConsolidatedTypesSearchOptions : EvvitorSearchOptions
{
	public EvvitorConsolidatedTypesSearchOptions(string companyId, string tenant, int lcid)
	{
		Size = 0;
		CompanyId = companyId;
		Tenant = tenant;
		Lcid = lcid;
		SearchForPeoples = false;
		SearchInContent = false;
		SearchInDescriptions = false;
		SearchText = "*";
		Facets = "ConsolidatedTypeFacet,count:1000";
	}
}
