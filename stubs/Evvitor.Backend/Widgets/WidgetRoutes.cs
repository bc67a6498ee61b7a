// Part of the backend stand-in (stubs/Evvitor.Backend): the dashboard widget settings 002's IWidgetsApi saves and reads, in memory.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.Backend.Search;

namespace Evvitor.Backend.Widgets;

/// <summary>
/// Maps /api/widgets/{viewId}/{widgetType}/{mode} (002's IWidgetsApi): POST stores the posted configuration,
/// GET answers it as posted with relative link and target URLs made absolute (404 while nothing is stored),
/// DELETE removes it. Only the seed's company is served, so an entry is one per storage (tenantId), view, widget
/// type and mode. A Viewer read with no Viewer entry answers
/// the Base one, which the editors save (Edit). Seed/widgets.json holds the configurations there at start. Images
/// are uploaded (PUT .../{imageId}/{mode}/Image, answered with the image's URL in Location and body), served from
/// that URL and deleted (DELETE .../{imageId}/{mode}/Image).
/// </summary>
public static class WidgetRoutes
{
    private static readonly ConcurrentDictionary<(string TenantId, string ViewId, string WidgetType, OperationMode Mode), string> Configurations = new();

    private static readonly ConcurrentDictionary<(string TenantId, string ViewId, string WidgetType, string ImageId), (byte[] Content, string ContentType)> Images = new();

    public static IEndpointRouteBuilder MapWidgetRoutes(this IEndpointRouteBuilder app)
    {
        Seed(app.ServiceProvider.GetRequiredService<SearchIndex>().TenantId, Path.Combine(AppContext.BaseDirectory, "Seed", "widgets.json"));

        const string route = "/api/widgets/{viewId}/{widgetType}/{mode}";
        app.MapGet(route, (string? companyId, string? tenantId, string viewId, string widgetType, string mode, SearchIndex index, HttpRequest request) =>
            Key(index, companyId, tenantId, viewId, widgetType, mode) is not { } key ? Results.NotFound()
            : Configurations.TryGetValue(key, out var json) ? Results.Content(Absolute(json, request), "application/json")
            : key.Mode == OperationMode.Viewer && Configurations.TryGetValue((key.TenantId, key.ViewId, key.WidgetType, OperationMode.Base), out var baseJson)
                ? Results.Content(Absolute(baseJson, request), "application/json")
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

        const string imageRoute = "/api/widgets/{viewId}/{widgetType}/{imageId}/{mode}/Image";
        app.MapPut(imageRoute, async (string? companyId, string? tenantId, string viewId, string widgetType, string imageId, string mode, SearchIndex index, HttpRequest request) =>
        {
            if (!request.HasFormContentType)
            {
                return Results.BadRequest();
            }

            // A Refit [Multipart] call sends its other arguments (companyId, tenantId) as form parts, not in the query.
            var form = await request.ReadFormAsync();
            if (Key(index, companyId ?? form["companyId"], tenantId ?? form["tenantId"], viewId, widgetType, mode) is not { } key
                || form.Files.FirstOrDefault() is not { } file)
            {
                return Results.BadRequest();
            }

            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            Images[(key.TenantId, key.ViewId, key.WidgetType, imageId.ToLowerInvariant())] = (content.ToArray(), file.ContentType);
            var url = $"{request.Scheme}://{request.Host}/api/widgets/images/{key.TenantId}/{key.ViewId}/{key.WidgetType}/{Uri.EscapeDataString(imageId.ToLowerInvariant())}";
            return Results.Created(url, url);
        });
        // An image the editor never uploaded (e.g. a seed image) is already gone: deleting it is no error.
        app.MapDelete(imageRoute, (string? companyId, string? tenantId, string viewId, string widgetType, string imageId, string mode, SearchIndex index) =>
        {
            if (Key(index, companyId, tenantId, viewId, widgetType, mode) is not { } key)
            {
                return Results.NotFound();
            }

            Images.TryRemove((key.TenantId, key.ViewId, key.WidgetType, imageId.ToLowerInvariant()), out _);
            return Results.NoContent();
        });
        app.MapGet("/api/widgets/images/{tenantId}/{viewId}/{widgetType}/{imageId}", (string tenantId, string viewId, string widgetType, string imageId) =>
            Images.TryGetValue((tenantId.ToLowerInvariant(), viewId.ToLowerInvariant(), widgetType.ToLowerInvariant(), imageId.ToLowerInvariant()), out var image)
                ? Results.File(image.Content, image.ContentType)
                : Results.NotFound());
        return app;
    }

    /// <summary>Stores the seed's configurations (viewId, widgetType, mode, configuration) for the seed's storage.</summary>
    private static void Seed(string tenantId, string seedFile)
    {
        var entries = JsonNode.Parse(File.ReadAllText(seedFile), documentOptions: new() { CommentHandling = JsonCommentHandling.Skip })!.AsArray();
        foreach (var entry in entries.Select(x => x!.AsObject()))
        {
            var key = (tenantId.ToLowerInvariant(), ((string)entry["viewId"]!).ToLowerInvariant(), ((string)entry["widgetType"]!).ToLowerInvariant(),
                Enum.Parse<OperationMode>((string)entry["mode"]!, ignoreCase: true));
            Configurations[key] = entry["configuration"]!.ToJsonString();
        }
    }

    /// <summary>
    /// The configuration with its relative link and target URLs (the seed's pages of this Navigator, e.g. "/demo/.../search")
    /// made absolute on the address the request came to, as the widgets follow absolute http(s) URLs only.
    /// </summary>
    private static string Absolute(string json, HttpRequest request)
    {
        var configuration = JsonNode.Parse(json);
        Absolute(configuration, $"{request.Scheme}://{request.Host}{request.PathBase}");
        return configuration?.ToJsonString() ?? json;
    }

    /// <summary>Makes the relative URLs of every linkUrls and targetUrls map in the node absolute on the address.</summary>
    private static void Absolute(JsonNode? node, string address)
    {
        if (node is JsonArray array)
        {
            array.ToList().ForEach(item => Absolute(item, address));
            return;
        }

        foreach (var (name, value) in (node as JsonObject)?.ToList() ?? [])
        {
            if (name is not ("linkUrls" or "targetUrls") || value is not JsonObject urls)
            {
                Absolute(value, address);
                continue;
            }

            foreach (var (lcid, url) in urls.ToList().Where(u => u.Value?.GetValueKind() == JsonValueKind.String && u.Value.GetValue<string>().StartsWith('/')))
            {
                urls[lcid] = address + url!.GetValue<string>();
            }
        }
    }

    /// <summary>The store key, or null when the company and storage are not the seed's or the mode is unknown.</summary>
    private static (string TenantId, string ViewId, string WidgetType, OperationMode Mode)? Key(SearchIndex index, string? companyId, string? tenantId, string viewId, string widgetType, string mode)
        => index.IsKnown(companyId, tenantId) && Enum.TryParse<OperationMode>(mode, ignoreCase: true, out var parsed)
            ? (tenantId!.ToLowerInvariant(), viewId.ToLowerInvariant(), widgetType.ToLowerInvariant(), parsed)
            : null;
}
