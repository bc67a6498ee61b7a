// Part of the backend stand-in (stubs/Evvitor.Backend): the profile service's routes under /api/profile.
using Evvitor.Backend.Search;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.Backend.Profile;

/// <summary>
/// Maps the routes of 001's profile client (ProfileServiceClient) over the <see cref="ProfileStore"/>, for the
/// seed's company (id or short name) and its storage only: scope filter GET/PUT, logo and name GET (204 while
/// nothing is stored), settings PUT (multipart, optional parts "logo" and "storageName"; 204), plus the URL
/// the logo answer points to. JSON in System.Text.Json's web shape (camelCase), as the client reads and writes it.
/// </summary>
public static class ProfileRoutes
{
    public static IEndpointRouteBuilder MapProfileRoutes(this IEndpointRouteBuilder app)
    {
        var storage = app.MapGroup("/api/profile/companies/{companyId}/storages/{storageId:guid}");

        storage.MapGet("/scopefilter", (string companyId, Guid storageId, SearchIndex index, ProfileStore store) =>
            Find(index, store, companyId, storageId) is { } profile ? (profile.ScopeFilter is null ? Results.NoContent() : Results.Json(profile.ScopeFilter)) : Results.NotFound());
        storage.MapPut("/scopefilter", (string companyId, Guid storageId, ScopeFilterDto request, SearchIndex index, ProfileStore store) =>
        {
            if (Find(index, store, companyId, storageId) is not { } profile)
            {
                return Results.NotFound();
            }

            if (request.Value is null)
            {
                return Results.BadRequest("The scope filter has no value.");
            }

            profile.ScopeFilter = request;
            return Results.NoContent();
        });

        storage.MapGet("/logo", (string companyId, Guid storageId, HttpRequest request, SearchIndex index, ProfileStore store) =>
            Find(index, store, companyId, storageId) is { } profile ? (profile.Logo is null ? Results.NoContent() : Results.Json(new { logoUrl = $"{request.PathBase}{request.Path}/image" })) : Results.NotFound());
        storage.MapGet("/logo/image", (string companyId, Guid storageId, SearchIndex index, ProfileStore store) =>
            Find(index, store, companyId, storageId) is { Logo: { } logo } ? Results.File(logo.Content, logo.ContentType) : Results.NotFound());
        storage.MapGet("/name", (string companyId, Guid storageId, SearchIndex index, ProfileStore store) =>
            Find(index, store, companyId, storageId) is { } profile ? (profile.StorageName is null ? Results.NoContent() : Results.Json(new { storageName = profile.StorageName })) : Results.NotFound());

        storage.MapPut("/settings", async (string companyId, Guid storageId, HttpRequest request, SearchIndex index, ProfileStore store) =>
        {
            if (Find(index, store, companyId, storageId) is not { } profile)
            {
                return Results.NotFound();
            }

            if (!request.HasFormContentType)
            {
                return Results.StatusCode(StatusCodes.Status415UnsupportedMediaType);
            }

            var form = await request.ReadFormAsync();
            if (form.Files["logo"] is { } logoPart)
            {
                using var memory = new MemoryStream();
                await logoPart.CopyToAsync(memory);
                var content = memory.ToArray();
                if (ImageType(content) is not { } contentType)
                {
                    return Results.StatusCode(StatusCodes.Status415UnsupportedMediaType);
                }

                profile.Logo = new StoredLogo(content, contentType);
            }

            // A blank name takes the given name away again.
            if (form.TryGetValue("storageName", out var storageName))
            {
                profile.StorageName = string.IsNullOrWhiteSpace(storageName) ? null : storageName.ToString();
            }

            return Results.NoContent();
        });
        return app;
    }

    private static StorageProfile? Find(SearchIndex index, ProfileStore store, string companyId, Guid storageId)
        => index.IsKnown(companyId, storageId.ToString()) ? store.For((string)index.Company["Id"]!, storageId) : null;

    /// <summary>The logo types the profile client accepts (PNG, JPEG, GIF), read from the first bytes; null for others.</summary>
    private static string? ImageType(byte[] content) => content switch
    {
        [0x89, 0x50, 0x4E, 0x47, ..] => "image/png",
        [0xFF, 0xD8, 0xFF, ..] => "image/jpeg",
        [0x47, 0x49, 0x46, 0x38, ..] => "image/gif",
        _ => null,
    };
}
