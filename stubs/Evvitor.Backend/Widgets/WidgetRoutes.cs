// Part of the backend stand-in (stubs/Evvitor.Backend): the dashboard widget settings 002's IWidgetsApi saves and reads, in memory.
using System.Collections.Concurrent;
using System.Text.Json;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.Backend.Search;

namespace Evvitor.Backend.Widgets;

/// <summary>
/// Maps /api/widgets/{viewId}/{widgetType}/{mode} (002's IWidgetsApi): POST stores the posted configuration,
/// GET answers it as posted (404 while nothing is stored), DELETE removes it. Only the seed's company is served, so
/// an entry is one per storage (tenantId), view, widget type and mode.
/// </summary>
public static class WidgetRoutes
{
    private static readonly ConcurrentDictionary<(string TenantId, string ViewId, string WidgetType, OperationMode Mode), string> Configurations = new();

    public static IEndpointRouteBuilder MapWidgetRoutes(this IEndpointRouteBuilder app)
    {
        const string route = "/api/widgets/{viewId}/{widgetType}/{mode}";
        app.MapGet(route, (string? companyId, string? tenantId, string viewId, string widgetType, string mode, SearchIndex index) =>
            Key(index, companyId, tenantId, viewId, widgetType, mode) is not { } key ? Results.NotFound()
            : Configurations.TryGetValue(key, out var json) ? Results.Content(json, "application/json")
            : Results.NotFound());
        app.MapPost(route, async (string? companyId, string? tenantId, string viewId, string widgetType, string mode, SearchIndex index, HttpRequest request) =>
        {
            if (Key(index, companyId, tenantId, viewId, widgetType, mode) is not { } key)
            {
                return Results.NotFound();
            }

            var json = await new StreamReader(request.Body).ReadToEndAsync();
            try
            {
                using var _ = JsonDocument.Parse(json);
            }
            catch (JsonException)
            {
                return Results.BadRequest();
            }

            Configurations[key] = json;
            return Results.NoContent();
        });
        app.MapDelete(route, (string? companyId, string? tenantId, string viewId, string widgetType, string mode, SearchIndex index) =>
            Key(index, companyId, tenantId, viewId, widgetType, mode) is { } key && Configurations.TryRemove(key, out _)
                ? Results.NoContent()
                : Results.NotFound());
        return app;
    }

    /// <summary>The store key, or null when the company and storage are not the seed's or the mode is unknown.</summary>
    private static (string, string, string, OperationMode)? Key(SearchIndex index, string? companyId, string? tenantId, string viewId, string widgetType, string mode)
        => index.IsKnown(companyId, tenantId) && Enum.TryParse<OperationMode>(mode, ignoreCase: true, out var parsed)
            ? (tenantId!.ToLowerInvariant(), viewId.ToLowerInvariant(), widgetType.ToLowerInvariant(), parsed)
            : null;
}
