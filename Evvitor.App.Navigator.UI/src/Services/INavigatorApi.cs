/*
 * Refit client contract for the navigator's start-up data: settings, the configuration of a
 * company and tenant, company details and storages looked up by short name, and insight reports.
 * Each call returns an IApiResponse, so an HTTP error status is reported through the response
 * rather than thrown as an exception.
 */
#nullable disable
using Microsoft.Extensions.Logging;

using Refit;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Insight;

using System.Net.Http.Json;
using Evvitor.App.Navigator.UI.Pages;

namespace Evvitor.App.Navigator.UI.Services;

public interface INavigatorApi
{
    [Get("/" + Urls.Settings)]
    Task<IApiResponse<SettingsDto>> GetSettings();

    [Get("/" + Urls.Configuration)]
    Task<IApiResponse<Evvitor.App.Navigator.Models.Configuration.Configuration>> GetConfiguration([Query] string companyId, [Query] string tenantId);

    [Get("/" + Urls.Company + "/CompanyInfo")]
    Task<IApiResponse<CompanyDto>> GetCompanyInfoAsync([Query] string companyShortName);

    [Get("/" + Urls.Company + "/EvvitorStorages")]
    Task<IApiResponse<List<StorageDto>>> GetEvvitorStoragesOfCompanyAsync([Query] string companyShortName);
    
    [Get("/" + Urls.Insights + "/Reports")]
    Task<IApiResponse<ReportsResult>> GetInsightReportsAsync([Query] string companyId, [Query] string tenantId);
}
