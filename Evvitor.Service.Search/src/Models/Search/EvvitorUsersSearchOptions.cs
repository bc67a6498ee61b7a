/*
 * Presets search options for a prefix search over users: filtered to the users facet, sorted by
 * Name and capped at 10 results. The private constructor forces callers through TryCreate.
 * TryCreate yields null and false when the company, tenant or search text is null or empty.
 */
namespace Evvitor.Service.Search.Models.Search;

public record EvvitorUsersSearchOptions : EvvitorSearchOptions
{
	private EvvitorUsersSearchOptions(
		string companyId,
		string tenantId,
		int lcid,
		string searchText)
	{
		CompanyId = companyId;
		Tenant = tenantId;
		Filter = "Facet eq 'users'";
		Lcid = lcid;
		OrderBy = "Name";
		SearchForPeoples = false;
		SearchInContent = false;
		SearchInDescriptions = false;
		// Trailing '*' are stripped and one is appended, so "ann**" and "ann" both become "ann*".
		SearchText = $"{searchText.TrimEnd('*')}*";
		Size = 10;
	}

	public static bool TryCreate(
		string? companyId,
		string? tenantId,
		int lcid,
		string? searchText,
		out EvvitorUsersSearchOptions? options)
	{
		options = null;

		if (string.IsNullOrEmpty(companyId))
		{
			return false;
		}

		if (string.IsNullOrEmpty(tenantId))
		{
			return false;
		}

		if (string.IsNullOrEmpty(searchText))
		{
			return false;
		}

		options = new EvvitorUsersSearchOptions(companyId, tenantId, lcid, searchText);

		return true;
	}
}
