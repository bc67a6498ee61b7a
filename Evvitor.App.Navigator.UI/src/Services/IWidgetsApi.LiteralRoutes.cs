/*
 * Refit contract for widget-configuration endpoints, each addressed by company, tenant, view and
 * widget type in the route, with OperationMode sent as a query parameter.
 */
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;

namespace Evvitor.App.Navigator.UI.Services;

public interface IWidgetsApi
{
    /// <summary>
    /// Uploads the image as a multipart form part whose field name AliasAs sets to file.
    /// </summary>
    [Multipart ]
    [Put("/api/widgets/{companyId}/{tenantId}/{viewId}/{widgetType}/images/{imageId}")]
    Task<IApiResponse<string?>> AddOrUpdateWidgetImage(string companyId, string tenantId, string viewId, string widgetType, string imageId, [Query] OperationMode mode, [AliasAs("file")] StreamPart stream);

    /// <summary>
    /// The generic body lets any IWidgetConfiguration be serialized, and only the status comes
    /// back.
    /// </summary>
    [Put("/api/widgets/{companyId}/{tenantId}/{viewId}/{widgetType}")]
    Task<IApiResponse> CreateOrUpdateWidgetConfiguration<T>(string? companyId,string? tenantId, string viewId, string widgetType, [Query] OperationMode mode, [Body] T widgetConfiguration) where T : IWidgetConfiguration;

    [Delete("/api/widgets/{companyId}/{tenantId}/{viewId}/{widgetType}")]
    Task<IApiResponse> DeleteWidgetConfiguration(string companyId, string tenantId, string viewId, string widgetType, [Query] OperationMode mode);

    [Delete("/api/widgets/{companyId}/{tenantId}/{viewId}/{widgetType}/images/{imageId}")]
    Task<IApiResponse<string?>> DeleteWidgetImage(string companyId, string tenantId, string viewId, string widgetType, string imageId, [Query] OperationMode mode);

    /// <summary>
    /// The caller picks T, the type the response body is deserialized into.
    /// </summary>
    [Get("/api/widgets/{companyId}/{tenantId}/{viewId}/{widgetType}")]
    Task<IApiResponse<T>> GetWidgetConfiguration<T>(string companyId, string tenantId, string viewId, string widgetType, [Query] OperationMode mode) where T : IWidgetConfiguration;
}
