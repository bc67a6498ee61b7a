// Part of the backend stand-in (stubs/Evvitor.Backend): process graphics (layouts, editor SVG), live data and the canvas app's files.
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.Backend.Navigator;
using Evvitor.Backend.Search;
using Newtonsoft.Json;

namespace Evvitor.Backend.Graphics;

/// <summary>
/// The graphic job's server side. At start every element with Shapes in the seed (each shape: the element it stands for
/// by container id, and the role lane it sits in) gets the fields the search answers with: CompressedLayouts, the
/// layouts as a Brotli-compressed, base64-encoded JSON list of { Key, Value } (Value: the graphic JSON the canvas app
/// draws) and CompressedLayoutsInfo (Info: the layouts' names and orientations as JSON text). Routes: the editor SVG
/// of an element (GET /api/search/EditorGraphic), a live data provider's KPI values in a date range (002's
/// ILiveDataApi: POST /api/graphics/{provider id}/liveData, from Seed/livedata.json) and the canvas app stand-in's
/// files (stubs/CanvasApp, under /canvas-app/).
/// </summary>
public static class GraphicRoutes
{
    private const int TaskWidth = 150, TaskHeight = 70, EventSize = 50, Step = 190, LaneSize = 150, LabelSize = 140, Margin = 30;

    private static readonly string[] EventTypes = ["evStart", "evEnd", "evIntermediate"];

    public static IEndpointRouteBuilder MapGraphicRoutes(this IEndpointRouteBuilder app)
    {
        var index = app.ServiceProvider.GetRequiredService<SearchIndex>();
        foreach (var document in index.Documents.Where(d => d["Shapes"] is JsonArray))
        {
            AddLayouts(index, document);
        }

        var liveData = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Seed", "livedata.json")),
            documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })!;

        app.MapGet("/api/search/EditorGraphic", (string? companyId, string? tenantId, string? searchDocumentKey) =>
            index.IsKnown(companyId, tenantId) && index.Find(searchDocumentKey ?? string.Empty) is { } document
            && document["CompressedEditorSvgExists"]?.GetValue<bool>() == true && document["Shapes"] is JsonArray
                ? Results.Text(EditorSvg(Layout(index, document, "flow", "horizontal")), "image/svg+xml")
                : Results.NotFound());

        app.MapPost("/api/graphics/{instanceId}/liveData", async (string instanceId, string? storageId, HttpRequest request) =>
        {
            var provider = liveData["Providers"]!.AsArray().FirstOrDefault(p => string.Equals((string?)p!["Id"], instanceId, StringComparison.OrdinalIgnoreCase));
            if (provider is null || !string.Equals(storageId, index.TenantId, StringComparison.OrdinalIgnoreCase))
            {
                return Results.NotFound();
            }

            var body = JsonConvert.DeserializeObject<LiveDataRequestBody>(await new StreamReader(request.Body).ReadToEndAsync());
            if (body?.KpiInstanceIds is null || !DateTime.TryParse(body.StartDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var start)
                || !DateTime.TryParse(body.EndDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var end))
            {
                return Results.BadRequest();
            }

            var values = provider["Instances"]!.AsArray()
                .Where(i => body.KpiInstanceIds.Contains((string)i!["Id"]!, StringComparer.OrdinalIgnoreCase))
                .Select(i => Value(i!, start.Date, end.Date))
                .ToList();
            return Results.Content(JsonConvert.SerializeObject(values, NavigatorSeed.Json), "application/json");
        });

        var canvasApp = Path.Combine(AppContext.BaseDirectory, "CanvasApp");
        app.MapGet("/canvas-app/{file}", (string file) =>
        {
            var path = Path.Combine(canvasApp, Path.GetFileName(file));
            return File.Exists(path)
                ? Results.File(path, file.EndsWith(".css", StringComparison.OrdinalIgnoreCase) ? "text/css" : "text/javascript")
                : Results.NotFound();
        });
        return app;
    }

    /// <summary>The KPI instance's readings of the days from start to end, summed or averaged (Aggregation).</summary>
    private static LiveDataDto Value(JsonNode instance, DateTime start, DateTime end)
    {
        var today = DateTime.UtcNow.Date;
        var readings = instance["Readings"]!.AsArray()
            .Where(r => today.AddDays(-(int)r!["DaysAgo"]!) is var day && day >= start && day <= end)
            .Select(r => (double)r!["Value"]!)
            .ToList();
        double? value = readings.Count == 0 ? null
            : (string?)instance["Aggregation"] == "average" ? Math.Round(readings.Average(), 1) : readings.Sum();
        return new LiveDataDto
        {
            Id = (string)instance["Id"]!,
            DisplayName = (string?)instance["DisplayName"],
            TypeId = (string?)instance["TypeId"],
            Unit = (string?)instance["Unit"],
            Value = value,
        };
    }

    private static void AddLayouts(SearchIndex index, JsonObject document)
    {
        // The Navigator builds a layout's key as name_orientation in lower case and its display text from the orientation as given.
        (string Name, string Orientation)[] kinds = [("flow", "Horizontal"), ("swimlane-roles", "Horizontal"), ("swimlane-roles", "Vertical")];
        var layouts = new JsonArray(kinds.Select(k => (JsonNode)new JsonObject
        {
            ["Key"] = $"{k.Name}_{k.Orientation}".ToLowerInvariant(),
            ["Value"] = Layout(index, document, k.Name, k.Orientation.ToLowerInvariant()),
        }).ToArray());

        using var compressed = new MemoryStream();
        using (var brotli = new BrotliStream(compressed, CompressionLevel.Optimal))
        {
            brotli.Write(Encoding.UTF8.GetBytes(layouts.ToJsonString()));
        }

        document["CompressedLayouts"] = Convert.ToBase64String(compressed.ToArray());
        document["CompressedLayoutsInfo"] = new JsonObject
        {
            ["Exists"] = true,
            ["Info"] = new JsonArray(kinds.Select(k => (JsonNode)new JsonObject { ["Name"] = k.Name, ["Orientation"] = k.Orientation }).ToArray()).ToJsonString(),
        };
    }

    /// <summary>
    /// The graphic JSON of one layout: the shapes (with the id, name and type of the element each stands for, and its
    /// box), the connections of the flow (shape to next shape, in seed order) and, for a swimlane layout, the lanes.
    /// A flow runs left to right (horizontal) or top to bottom; swimlanes are rows (horizontal) or columns.
    /// </summary>
    private static JsonObject Layout(SearchIndex index, JsonObject document, string name, string orientation)
    {
        var shapes = document["Shapes"]!.AsArray().Select(s => s!.AsObject()).ToList();
        var swimlane = name.StartsWith("swimlane", StringComparison.Ordinal);
        var lanes = swimlane ? shapes.Select(s => (string)s["Lane"]!).Distinct(StringComparer.OrdinalIgnoreCase).ToList() : [string.Empty];
        var horizontal = orientation == "horizontal";
        var offset = swimlane ? LabelSize : Margin;

        var elements = new JsonArray();
        for (var i = 0; i < shapes.Count; i++)
        {
            var element = Current(index, (string)shapes[i]["ContainerId"]!);
            var type = (string?)element?["Type"] ?? string.Empty;
            var (width, height) = EventTypes.Contains(type) ? (EventSize, EventSize) : (TaskWidth, TaskHeight);
            var lane = swimlane ? lanes.IndexOf((string)shapes[i]["Lane"]!) : 0;
            var along = offset + i * Step + (TaskWidth - width) / 2;
            var across = Margin + lane * LaneSize + (LaneSize - height) / 2;
            elements.Add(new JsonObject
            {
                ["ShapeId"] = (string?)shapes[i]["ShapeId"],
                ["ContainerId"] = (string?)shapes[i]["ContainerId"],
                ["VersionId"] = (string?)element?["VersionId"],
                ["Name"] = (string?)element?["Name"],
                ["Properties"] = new JsonObject { ["Type"] = type, ["TypeName"] = (string?)element?["TypeName"] },
                ["X"] = horizontal ? along : across,
                ["Y"] = horizontal ? across : along,
                ["Width"] = width,
                ["Height"] = height,
            });
        }

        var length = offset + shapes.Count * Step;
        var breadth = 2 * Margin + lanes.Count * LaneSize;
        return new JsonObject
        {
            ["Key"] = $"{name}_{orientation}",
            ["Width"] = horizontal ? length : breadth,
            ["Height"] = horizontal ? breadth : length,
            ["Lanes"] = new JsonArray(swimlane ? lanes.Select((lane, i) => (JsonNode)new JsonObject
            {
                ["Name"] = (string?)Current(index, lane)?["Name"],
                ["X"] = horizontal ? 0 : Margin + i * LaneSize,
                ["Y"] = horizontal ? Margin + i * LaneSize : 0,
                ["Width"] = horizontal ? length : LaneSize,
                ["Height"] = horizontal ? LaneSize : length,
            }).ToArray() : []),
            ["Elements"] = elements,
            ["Connections"] = new JsonArray(shapes.Zip(shapes.Skip(1), (a, b) => (JsonNode)new JsonObject
            {
                ["From"] = (string?)a["ShapeId"],
                ["To"] = (string?)b["ShapeId"],
            }).ToArray()),
        };
    }

    /// <summary>The current version's document of the element with this container id.</summary>
    private static JsonObject? Current(SearchIndex index, string containerId)
        => index.Documents.FirstOrDefault(d => string.Equals((string?)d["ContainerId"], containerId, StringComparison.OrdinalIgnoreCase)
                                               && (string?)d["Type"] is not "user" && d["IsCurrentVersion"]?.GetValue<bool>() != false);

    /// <summary>The editor's drawing of a layout: each shape a link (data-pz-link-id: its element's container id).</summary>
    private static string EditorSvg(JsonObject layout)
    {
        var svg = new StringBuilder($"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{layout["Width"]}\" height=\"{layout["Height"]}\" font-family=\"sans-serif\" font-size=\"13\">");
        svg.Append("<defs><marker id=\"arrow\" markerWidth=\"10\" markerHeight=\"10\" refX=\"9\" refY=\"5\" orient=\"auto\"><path d=\"M0,0 L10,5 L0,10 z\" fill=\"#555\"/></marker></defs>");
        var elements = layout["Elements"]!.AsArray().Select(e => e!.AsObject()).ToList();
        foreach (var (a, b) in elements.Zip(elements.Skip(1)))
        {
            svg.Append(CultureInfo.InvariantCulture, $"<line x1=\"{(int)a["X"]! + (int)a["Width"]!}\" y1=\"{(int)a["Y"]! + (int)a["Height"]! / 2}\" x2=\"{(int)b["X"]!}\" y2=\"{(int)b["Y"]! + (int)b["Height"]! / 2}\" stroke=\"#555\" marker-end=\"url(#arrow)\"/>");
        }

        foreach (var e in elements)
        {
            int x = (int)e["X"]!, y = (int)e["Y"]!, w = (int)e["Width"]!, h = (int)e["Height"]!;
            var shape = EventTypes.Contains((string?)e["Properties"]!["Type"])
                ? $"<circle cx=\"{x + w / 2}\" cy=\"{y + h / 2}\" r=\"{w / 2}\" fill=\"#fff\" stroke=\"#333\" stroke-width=\"{((string?)e["Properties"]!["Type"] == "evEnd" ? 4 : 2)}\"/>"
                : $"<rect x=\"{x}\" y=\"{y}\" width=\"{w}\" height=\"{h}\" rx=\"8\" fill=\"#fff7d6\" stroke=\"#333\"/>";
            var label = EventTypes.Contains((string?)e["Properties"]!["Type"]) ? y + h + 16 : y + h / 2 + 5;
            svg.Append($"<a data-pz-link-id=\"{e["ContainerId"]}\">{shape}<text x=\"{x + w / 2}\" y=\"{label}\" text-anchor=\"middle\">{WebUtility.HtmlEncode((string?)e["Name"])}</text></a>");
        }

        return svg.Append("</svg>").ToString();
    }
}
