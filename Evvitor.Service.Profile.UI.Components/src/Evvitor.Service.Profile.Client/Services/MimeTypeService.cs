namespace Evvitor.Service.Profile.Client.Services;

/// <summary>
/// Accepts PNG, JPEG and GIF logos, the raster types the browser can scale down before upload.
/// </summary>
public class MimeTypeService : IMimeTypeService
{
    private static readonly string[] _mimeTypes = ["image/png", "image/jpeg", "image/gif"];

    public IEnumerable<string> GetMimeTypes() => _mimeTypes;

    /// <summary>
    /// Media types are case-insensitive, so "IMAGE/PNG" is accepted like "image/png".
    /// </summary>
    public bool ContainsMimeType(string mimeType) => _mimeTypes.Contains(mimeType, StringComparer.OrdinalIgnoreCase);
}
