// Part of the backend stand-in (stubs/Evvitor.Backend): the Navigator backend's routes the start calls.
using System.Security.Claims;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Insight;
using Evvitor.Backend.Search;
using Newtonsoft.Json;

namespace Evvitor.Backend.Navigator;

/// <summary>
/// Maps the user and account calls, 002's IAuthServiceApi and INavigatorApi, the storage logos the top bar
/// falls back to, and the viewer stand-in page. Sign-in is not rebuilt: the user routes answer with the seed's
/// signed-in user, login and logout redirect back. The Refit routes answer in the shape 002's clients read (<see cref="NavigatorSeed.Json"/>);
/// GET /api/user in System.Text.Json's web shape, which BackendAuthenticationStateProvider reads.
/// </summary>
public static class NavigatorRoutes
{
    public static IEndpointRouteBuilder MapNavigatorRoutes(this IEndpointRouteBuilder app, string seedFolder)
    {
        app.MapGet("/api/user", (SearchIndex index, NavigatorSeed seed, HttpRequest request) => Results.Json(SignedInUser(index, seed, request)));
        app.MapPost("/api/user/profileInfo", (string? companyId, SearchIndex index, NavigatorSeed seed, HttpRequest request) =>
            index.IsCompany(companyId) ? RefitJson(SignedInUser(index, seed, request)) : Results.StatusCode(StatusCodes.Status403Forbidden));
        app.MapGet("/api/account/login", (string? returnUrl, HttpRequest request) => Results.Redirect(LocalOrRoot(returnUrl, request)));
        app.MapGet("/api/account/logout", (string? returnUrl, HttpRequest request) => Results.Redirect(LocalOrRoot(returnUrl, request)));

        // The action center is this Navigator's own page ({company}/{storage}/actions): a base URL the seed leaves
        // null is the address the request came to.
        app.MapGet("/api/settings", (NavigatorSeed seed, HttpRequest request) =>
            RefitJson(seed.Settings with { ActionCenterServiceBaseUrl = seed.Settings.ActionCenterServiceBaseUrl ?? BaseAddress(request) }));
        app.MapGet("/api/configuration", (string? companyId, string? tenantId, SearchIndex index, NavigatorSeed seed) =>
            index.IsKnown(companyId, tenantId) ? RefitJson(seed.Configuration) : Results.NotFound());
        app.MapGet("/api/company/CompanyInfo", (string? companyShortName, SearchIndex index) =>
            index.IsCompany(companyShortName) ? RefitJson(new CompanyDto((string)index.Company["Id"]!, (string)index.Company["Name"]!)) : Results.NotFound());
        app.MapGet("/api/company/EvvitorStorages", (string? companyShortName, SearchIndex index, NavigatorSeed seed, HttpRequest request) =>
            index.IsCompany(companyShortName) ? RefitJson(Storages(seed, request)) : Results.NotFound());
        app.MapGet("/api/insights/Reports", (string? companyId, string? tenantId, SearchIndex index, NavigatorSeed seed) =>
        {
            if (!index.IsKnown(companyId, tenantId))
            {
                return Results.NotFound();
            }

            var result = new ReportsResult { CompanyId = (string)index.Company["Id"]!, EvvitorTenantId = index.TenantId };
            result.Reports.AddRange(seed.Reports);
            return RefitJson(result);
        });

        // A storage's default logo (StorageLogo's fallback when the profile service has none): Seed/logos/{name}.svg.
        app.MapGet("/api/logo/{name}.svg", (string name) =>
        {
            var file = Path.Combine(seedFolder, "logos", Path.GetFileName(name) + ".svg");
            return File.Exists(file) ? Results.File(file, "image/svg+xml") : Results.NotFound();
        });

        // The modelling product's viewer, which the Navigator links to under a storage's URL (a user's requests,
        // personal settings), is not rebuilt: one plain page (Viewer/viewer.html) stands in for every viewer page.
        app.MapGet("/viewer/{lcid:int}/BasePlugin/Facet/Index/{page}.html", () =>
            Results.File(Path.Combine(AppContext.BaseDirectory, "Viewer", "viewer.html"), "text/html"));
        return app;
    }

    private static IResult RefitJson(object value) => Results.Content(JsonConvert.SerializeObject(value, NavigatorSeed.Json), "application/json");

    /// <summary>The seed's signed-in user (company.json SignedInUserId, its users.json document) with the seed's storages.</summary>
    private static UserDto SignedInUser(SearchIndex index, NavigatorSeed seed, HttpRequest request)
    {
        var id = (string)index.Company["SignedInUserId"]!;
        var user = index.Documents.First(d => (string?)d["Type"] == "user" && string.Equals((string?)d["ContainerId"], id, StringComparison.OrdinalIgnoreCase));
        string Field(string name) => (string?)user[name] ?? string.Empty;
        var identity = new ClaimsIdentity(
            [new("sub", id), new("name", Field("Name")), new("given_name", Field("UserFirstName")), new("family_name", Field("UserLastName")), new("email", Field("UserEmail"))],
            "backend-stand-in", "name", "role");
        return new UserDto(identity, new ClaimsPrincipal(identity), seed.SignedInUserRole) { Storages = Storages(seed, request) };
    }

    /// <summary>
    /// The seed's storages; one whose URL the seed leaves null gets the address the request came to, where the
    /// viewer stand-in answers the viewer links the Navigator builds from it.
    /// </summary>
    private static List<StorageDto> Storages(NavigatorSeed seed, HttpRequest request) =>
        [.. seed.Storages.Select(s => new StorageDto
        {
            Id = s.Id, Name = s.Name, ProductEnvironmentId = s.ProductEnvironmentId, Url = s.Url ?? BaseAddress(request), FeatureFlags = s.FeatureFlags,
        })];

    /// <summary>This app's address as the request reached it, e.g. http://127.0.0.1:5080/.</summary>
    private static Uri BaseAddress(HttpRequest request) => new($"{request.Scheme}://{request.Host}{request.PathBase}/");

    /// <summary>The return URL when it stays on this host (a local path or an absolute URL to it); otherwise "/".</summary>
    private static string LocalOrRoot(string? returnUrl, HttpRequest request)
    {
        if (string.IsNullOrEmpty(returnUrl))
        {
            return "/";
        }

        if (returnUrl.StartsWith('/'))
        {
            return returnUrl.StartsWith("//") || returnUrl.StartsWith("/\\") ? "/" : returnUrl;
        }

        return Uri.TryCreate(returnUrl, UriKind.Absolute, out var uri) && (uri.Scheme is "http" or "https")
            && string.Equals(uri.Authority, request.Host.Value, StringComparison.OrdinalIgnoreCase) ? returnUrl : "/";
    }
}
