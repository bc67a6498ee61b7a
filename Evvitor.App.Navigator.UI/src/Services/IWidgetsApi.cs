/*
 * Refit client contract for widget configurations and widget images of a view, addressed in the
 * route by view id, widget type and operation mode.
 */
#nullable disable
using Microsoft.Extensions.Logging;
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Pages;

using System.Net.Http.Json;

namespace Evvitor.App.Navigator.UI.Services;

public interface IWidgetsApi
{
    /// <summary>
    /// companyId and tenantId match no route placeholder and carry no attribute, so Refit sends
    /// them as query parameters. The other parameters fill the placeholders of the same names, and
    /// T lets any IWidgetConfiguration be serialized as the body.
    /// </summary>
    [Post(Urls.Widgets + "/{viewId}/{widgetType}/{mode}")]
    Task<IApiResponse> CreateOrUpdateWidgetConfiguration<T>(
        string companyId, string tenantId, string viewId, string widgetType, OperationMode mode, [Body] T widgetConfiguration) where T : IWidgetConfiguration;

    [Delete(Urls.Widgets + "/{viewId}/{widgetType}/{mode}")]
    Task<IApiResponse> DeleteWidgetConfiguration(
        string companyId, string tenantId, string viewId, string widgetType, OperationMode mode);

    [Delete(Urls.Widgets + "/{viewId}/{widgetType}/{imageId}/{mode}/Image")]
    Task<IApiResponse<string>> DeleteWidgetImage(
        string companyId, string tenantId, string viewId, string widgetType, string imageId, OperationMode mode);

    [Get(Urls.Widgets + "/{viewId}/{widgetType}/{mode}")]
    Task<IApiResponse<T>> GetWidgetConfiguration<T>(
        string companyId, string tenantId, string viewId, string widgetType, OperationMode mode) where T : IWidgetConfiguration;

    /// <summary>
    /// [Multipart] sends the StreamPart as a form-data file part, and the response content is read
    /// as a string.
    /// </summary>
    [Put(Urls.Widgets + "/{viewId}/{widgetType}/{imageId}/{mode}/Image")]
    [Multipart]
    Task<IApiResponse<string>> AddOrUpdateWidgetImage(
        string companyId, string tenantId, string viewId, string widgetType, string imageId, OperationMode mode, StreamPart stream);
}
