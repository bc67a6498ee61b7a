/*
 * Extension helpers for graphic data. One turns Base64 text holding Brotli-compressed bytes into a
 * UTF-8 string. One orders graphic elements by the Sorting of the parent entry matching a version.
 * One copies a graphic element's fields onto UiElement.Empty.
 */
using System.IO.Compression;
using System.Text;
using BrotliSharpLib;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;

public static class GraphicExtensions
{
    public static string DecompressBrotliString(this string compressedString)
    {
        // Base64 decodes to fewer bytes than it has characters, so a buffer sized to the string
        // length is large enough for any valid input.
        Span<byte> buffer = new byte[compressedString.Length];
        if (Convert.TryFromBase64String(compressedString, buffer, out _))
        {
            MemoryStream inputStream = new(Convert.FromBase64String(compressedString));
            var uncompressedData = Brotli.DecompressBuffer(inputStream.ToArray(), 0, inputStream.ToArray().Length);
            return Encoding.UTF8.GetString(uncompressedData);
        }
        // Input that is not valid Base64 gives an empty string instead of throwing.
        return string.Empty;
    }

    public static IOrderedEnumerable<GraphicElement> OrderByVersionId(this IEnumerable<GraphicElement> source, string versionId)
    {
        if (source == null)
        {
            // A null source gives an empty ordered sequence, so callers can still chain ThenBy.
            return Enumerable.Empty<GraphicElement>().OrderBy(_ => 1);
        }

        // Elements with no parent entry for versionId sort with int.MaxValue and so come last. For
        // example, parent Sortings 3, none and 1 give the order 1, 3, then the unmatched element.
        return source.OrderBy(x => x.ParentElements.FirstOrDefault(c => c.VersionId?.Equals(versionId, StringComparison.InvariantCultureIgnoreCase) == true)?.Sorting ?? int.MaxValue);
    }

    public static UiElement ToUiElement(this GraphicElement graphicElement) =>
    UiElement.Empty with
    {
        ContainerId = graphicElement.ContainerId,
        VersionId = graphicElement.VersionId,
        Name = graphicElement.Name,
        Type = graphicElement.Type,
        ConsolidatedTypeName = graphicElement.ConsolidatedTypeName,
        Author = graphicElement.Author,
        Url = graphicElement.Url,
        RootPath = graphicElement.RootPath!.ToList()
    };
}
