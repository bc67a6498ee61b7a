// Part of the backend stand-in (stubs/Evvitor.Backend): the journal's attachment downloads, served from Seed/attachments.
using Microsoft.AspNetCore.StaticFiles;

namespace Evvitor.Backend.Journal;

/// <summary>
/// Maps GET /api/journal/attachments/{fileName}, the URL the journal seed's links (Links, viewer links and manuals) carry:
/// the file of that name in Seed/attachments, as a download with its content type; 404 for any other name.
/// </summary>
public static class JournalRoutes
{
    public static IEndpointRouteBuilder MapJournalRoutes(this IEndpointRouteBuilder app, string seedFolder)
    {
        app.MapGet("/api/journal/attachments/{fileName}", (string fileName) =>
        {
            var file = Path.Combine(seedFolder, "attachments", Path.GetFileName(fileName));
            if (!File.Exists(file))
            {
                return Results.NotFound();
            }

            var contentType = new FileExtensionContentTypeProvider().TryGetContentType(file, out var type) ? type : "application/octet-stream";
            return Results.File(file, contentType, Path.GetFileName(file));
        });
        return app;
    }
}
