/*
 * Search options for loading a single detail element, built for a given company and tenant.
 */
using System.Globalization;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public record DetailElementSearchOptions : EvvitorSearchOptions
{
    public DetailElementSearchOptions()
    {
    }

    public DetailElementSearchOptions(string companyId, string tenantId)
    {
        // Both identifiers must hold non-whitespace text; a blank or whitespace-only id also
        // raises ArgumentNullException.
        if (string.IsNullOrWhiteSpace(companyId))
        {
            throw new ArgumentNullException(nameof(companyId));
        }

        if (string.IsNullOrWhiteSpace(tenantId))
        {
            throw new ArgumentNullException(nameof(tenantId));
        }

        CompanyId = companyId;
        // The current UI culture's LCID goes into the search, and Size of one asks for exactly one
        // hit.
        Lcid = CultureInfo.CurrentCulture.LCID;
        Size = 1;
        Tenant = tenantId;
    }
}
