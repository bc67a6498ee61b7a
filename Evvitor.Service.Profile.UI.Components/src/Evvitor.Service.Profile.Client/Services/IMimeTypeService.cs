namespace Evvitor.Service.Profile.Client.Services;

/// <summary>
/// The image types the profile service takes as a storage logo.
/// </summary>
public interface IMimeTypeService
{
    IEnumerable<string> GetMimeTypes();

    bool ContainsMimeType(string mimeType);
}
