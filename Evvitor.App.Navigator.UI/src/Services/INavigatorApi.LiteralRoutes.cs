/*
 * Refit client for navigator backend routes: settings, configuration and insight reports per
 * company and tenant, and company info and storages by company short name.
 */
using Refit;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Insight;

namespace Evvitor.App.Navigator.UI.Services;

public interface INavigatorApi
{
    [Get("/api/settings")]
    Task<IApiResponse<SettingsDto>> GetSettings();

    /// <summary>
    /// Both ids go into the path in the order companyId, then tenantId.
    /// </summary>
    [Get("/api/configuration/{companyId}/{tenantId}")]
    Task<IApiResponse<Configuration>> GetConfiguration(string companyId, string tenantId);

    /// <summary>
    /// Company routes are keyed by the short name, not by the company id used in the configuration
    /// and insight routes.
    /// </summary>
    [Get("/api/companies/{companyShortName}")]
    Task<IApiResponse<CompanyDto>> GetCompanyInfoAsync(string companyShortName);

    [Get("/api/companies/{companyShortName}/storages")]
    Task<IApiResponse<List<StorageDto>>> GetEvvitorStoragesOfCompanyAsync(string companyShortName);

    [Get("/api/insight/{companyId}/{tenantId}")]
    Task<IApiResponse<ReportsResult>> GetInsightReportsAsync(string companyId, string tenantId);
}
