// Part of the backend stand-in (stubs/Evvitor.Backend): the search service's routes under /api/search (004's ISearchApi).
using System.Text.Json;
using System.Text.Json.Nodes;
using Evvitor.Service.Search.Models.Autocomplete;
using Evvitor.Service.Search.Models.Documents;
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Suggest;
using Microsoft.AspNetCore.StaticFiles;
using Refit;

namespace Evvitor.Backend.Search;

/// <summary>
/// Maps 004's ISearchApi routes plus the file download URL SearchClient builds. Bodies are read and written
/// with the serializer settings 004's Refit client uses (RestService.For without settings: Refit's
/// System.Text.Json defaults).
/// </summary>
public static class SearchRoutes
{
    /// <summary>Unset members (a value facet's From and To) are left out, as the search service does: the Navigator reads them into non-nullable types.</summary>
    private static readonly JsonSerializerOptions _json = new(SystemTextJsonContentSerializer.GetDefaultJsonSerializerOptions())
        { DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull };

    public static IEndpointRouteBuilder MapSearchRoutes(this IEndpointRouteBuilder app)
    {
        var api = app.MapGroup("/api/search");

        // 002's own ISearchApi posts the same search as "Elements" and, for the facet counts, as "Consolidated".
        foreach (var route in new[] { "/search", "/Elements", "/Consolidated" })
        {
            api.MapPost(route, (HttpRequest request, SearchIndex index) =>
                Answer<EvvitorSearchOptions>(request, index, o => (o.CompanyId, o.Tenant), (o, engine) => engine.Search(o)));
        }
        api.MapPost("/suggest", (HttpRequest request, SearchIndex index) =>
            Answer<EvvitorSuggestOptions>(request, index, o => (o.CompanyId, o.Tenant), (o, engine) => engine.Suggest(o)));
        api.MapPost("/autocomplete", (HttpRequest request, SearchIndex index) =>
            Answer<EvvitorAutocompleteOptions>(request, index, o => (o.CompanyId, o.Tenant), (o, engine) => engine.Autocomplete(o)));

        api.MapPost("/{companyId}/{tenantId}/document/{surrogateKey}", async (string companyId, string tenantId, string surrogateKey, HttpRequest request, SearchIndex index) =>
        {
            var options = request.HasJsonContentType() ? await request.ReadFromJsonAsync<DocumentsOptions>(_json) : null;
            return index.IsKnown(companyId, tenantId) && index.Find(surrogateKey) is { } document
                ? Results.Json(SearchEngine.Project(document, string.Join(';', options?.SelectedFields ?? [])), _json)
                : Results.NotFound();
        });

        api.MapGet("/{companyId}/{tenantId}/document/{surrogateKey}/file/{fileName}", (string companyId, string tenantId, string surrogateKey, string fileName, SearchIndex index) =>
        {
            var field = Path.GetFileNameWithoutExtension(fileName);
            if (!index.IsKnown(companyId, tenantId) || !Enum.TryParse<FileField>(field, out _) || index.Find(surrogateKey)?[field] is not JsonValue value)
            {
                return Results.NotFound();
            }

            var contentType = new FileExtensionContentTypeProvider().TryGetContentType(fileName, out var type) ? type : "application/octet-stream";
            return Results.Text(value.GetValue<string>(), contentType);
        });

        api.MapGet("/{companyId}/{tenantId}/document/properties/{viewKey}/{elementType}/{lcid:int}/{isViewer:bool}", ViewConfiguration);
        api.MapGet("/{companyId}/{tenantId}/document/properties/{elementType}/{lcid:int}/{isViewer:bool}",
            (string companyId, string tenantId, string elementType, int lcid, bool isViewer, SearchIndex index) => ViewConfiguration(companyId, tenantId, "Default", elementType, lcid, isViewer, index));
        return app;
    }

    /// <summary>The seed's property configuration of the element type, stamped with the asked culture and mode.</summary>
    private static IResult ViewConfiguration(string companyId, string tenantId, string viewKey, string elementType, int lcid, bool isViewer, SearchIndex index)
    {
        // A type's view may stand in several seed files (one a job): its categories are joined.
        var views = index.Views.Where(v => string.Equals((string?)v["Type"], elementType, StringComparison.OrdinalIgnoreCase)).ToList();
        if (!index.IsKnown(companyId, tenantId) || views.Count == 0 || !viewKey.Equals("Default", StringComparison.OrdinalIgnoreCase))
        {
            return Results.NotFound();
        }

        var answer = views[0].DeepClone().AsObject();
        answer["Categories"] = new JsonArray(views.SelectMany(v => v["Categories"]!.AsArray()).Select(c => c!.DeepClone()).ToArray());
        answer["Lcid"] = lcid;
        answer["IsViewer"] = isViewer;
        return Results.Json(answer, _json);
    }

    /// <summary>Reads the options, checks company and tenant, and answers 400 for a filter or facet it cannot read.</summary>
    private static async Task<IResult> Answer<TOptions>(HttpRequest request, SearchIndex index, Func<TOptions, (string?, string?)> scope, Func<TOptions, SearchEngine, object> run)
    {
        var options = await request.ReadFromJsonAsync<TOptions>(_json);
        var (companyId, tenantId) = scope(options!);
        if (!index.IsKnown(companyId, tenantId))
        {
            return Results.NotFound();
        }

        try
        {
            return Results.Json(run(options!, new SearchEngine(index)), _json);
        }
        catch (FormatException exception)
        {
            return Results.BadRequest(exception.Message);
        }
    }
}
