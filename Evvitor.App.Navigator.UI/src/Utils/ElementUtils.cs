/*
 * Flattens a chapter tree into depth-tagged entries and rewrites image-cache URLs to a chosen base
 * with resize and tenant query parameters. The GetFromImageCache overloads, GetImageCacheUrl and
 * ReplaceImageCacheUrls only build a query dictionary. All of them end in
 * ReplaceImageCacheUrlInternal, which runs the generated regex over the input and rebuilds each
 * matching URL.
 */
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.WebUtilities;

namespace Evvitor.App.Navigator.UI.Utils;

public static partial class ElementUtils
{
    /// <summary>
    /// Yields each chapter with its depth in pre-order, with roots at 0 and their children at 1; a
    /// parent comes before its subtree, and the subtree comes before the parent's next sibling.
    /// </summary>
    public static IEnumerable<(int, DocumentChapter Chapter)> GetFlattenedChapters(
        IEnumerable<DocumentChapter> chapters)
    {
        return GetChaptersAndIncreaseLevel(chapters);
    }

    private static IEnumerable<ValueTuple<int, DocumentChapter>> GetChaptersAndIncreaseLevel(
        IEnumerable<DocumentChapter> source, HashSet<DocumentChapter>? visited = null, int level = 0)
    {
        visited ??= new HashSet<DocumentChapter>();
        // The visited set is made once per enumeration and shared by every recursive call. A
        // chapter seen a second time breaks this loop, so it and its later siblings are skipped
        // while outer levels carry on.
        foreach (var chapter in source)
        {
            // Rekursionsmarkierung prüfen
            if (visited.Contains(chapter))
            {
                // Rekursion erkannt, verlasse die Schleife
                break;
            }

            visited.Add(chapter);

            yield return new ValueTuple<int, DocumentChapter>(level, chapter);
		        // Rekursiver Aufruf mit Level
            foreach (var child in GetChaptersAndIncreaseLevel(chapter.Chapters, visited, level + 1))
            {
                yield return child;
            }
            
        }
    }

    /// <summary>
    /// Group 1 holds the optional host plus the optional /api/imagecache prefix and may be empty.
    /// Group 5 is the image path of two segments, optionally with /core between them, as in
    /// /a/core/b.
    /// </summary>
    private const string IMAGECACHE_URL_PATTERN =
        @"((http.?:\/\/imagecache(\.\w+)*\.evvitor\.cloud)?(\/api\/imagecache)?)(\/[\w\d-]+(\/core)?\/[\w\d-]+)";

    public static string? GetFromImageCache(this UiElement element,
        string serviceUrl, string companyId, string tenantId,
        int width = 0, int height = 0)
    {
        return GetImageCacheUrl(serviceUrl, element.ImageUrl, companyId, tenantId, width, height);
    }

    public static string? GetFromImageCache(this IHasImageInformation element,
        string serviceUrl, string companyId, string tenantId,
        int width = 0, int height = 0)
    {
        return GetImageCacheUrl(serviceUrl, element.ImageUrl, companyId, tenantId, width, height);
    }

    public static string? GetFromImageCache(this GraphicElement element,
        string serviceUrl, string companyId, string tenantId,
        int width = 0, int height = 0)
    {
        return GetImageCacheUrl(serviceUrl, element.ImageUrl, companyId, tenantId, width, height);    
    }

    public static string? GetImageCacheUrl(string serviceUrl, string thumbnail, string companyId, string tenantId,
        int width, int height)
    {
        // Width and height each add rmode=crop, so width 200 and height 0 give
        // width=200&rmode=crop; zero or negative sizes and null company or tenant IDs add nothing.
        var queryParameters = new Dictionary<string, string>();

        if (width > 0)
        {
            queryParameters["width"] = $"{width}";
            queryParameters["rmode"] = "crop";
        }

        if (height > 0)
        {
            queryParameters["height"] = $"{height}";
            queryParameters["rmode"] = "crop";
        }

        if (companyId is not null)
        {
            queryParameters["company-id"] = companyId;
        }

        if (tenantId is not null)
        {
            queryParameters["tenant-id"] = tenantId;
        }

        // A null thumbnail gives a null result.
        return ReplaceImageCacheUrlInternal(thumbnail, serviceUrl, queryParameters);
    }

    public static string? ReplaceImageCacheUrls(
        this string input, string targetUrl, string companyId, string tenantId,
        int width = 0, int height = 0)
    {
        var queryParameters = new Dictionary<string, string>();

        if (width > 0)
        {
            queryParameters["width"] = $"{width}";
            queryParameters["rmode"] = "crop";
        }

        if (height > 0)
        {
            queryParameters["height"] = $"{height}";
            queryParameters["rmode"] = "crop";
        }

        if (companyId is not null)
        {
            queryParameters["company-id"] = companyId;
        }

        if (tenantId is not null)
        {
            queryParameters["tenant-id"] = tenantId;
        }

        return ReplaceImageCacheUrlInternal(input, targetUrl, queryParameters);
    }

    private static string? ReplaceImageCacheUrlInternal(
        string? input, string? newBaseUrl = null,
        Dictionary<string, string>? queryParameters = null)
    {
        if (input is null)
        {
            return null;
        }

        var result = ImageCacheUrlRegex().Replace(input, match =>
        {
            var baseUrl = match.Groups[1].Value;
            // A match with an empty group 1 is returned unchanged, such as a bare /a/b with
            // neither host nor prefix.
            if (string.IsNullOrWhiteSpace(baseUrl) ||
                match.Groups.Count < 6)
            {
                return match.Value;
            }

            // The lambda captures newBaseUrl, so when the caller passes none, the first match's
            // base is kept and reused for later matches in the same input.
            newBaseUrl ??= baseUrl;
            // Trace: /api/imagecache/x/y with base B/ and width 100 becomes
            // B/api/imagecache/x/y?width=100&rmode=crop, with values encoded by QueryHelpers.
            var imageUrl = match.Groups[5].ToString().TrimStart('/');

            // Ersetze die erkannte Base-URL durch die übergebene neue Base-URL
            return QueryHelpers.AddQueryString(
                $"{newBaseUrl.TrimEnd('/')}/api/imagecache/{imageUrl}", queryParameters ?? new());
        });

        return result;
    }

    [GeneratedRegex(IMAGECACHE_URL_PATTERN)]
    private static partial Regex ImageCacheUrlRegex();
}
