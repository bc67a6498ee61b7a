/*
 * Recognizes YouTube and Microsoft Stream video URLs and rewrites them into embeddable URLs. Both
 * public methods parse the input as an absolute URI and try the YouTube rules before the Stream
 * rule. The extracted video identifier replaces IDENTIFIER_PLACEHOLDER in the matching template.
 */
using System;
using System.Linq;
using System.Web;

namespace Evvitor.App.Navigator.UI.Utils
{
    public static class VideoLinkUtils
    {
        private const string EmbeddedStreamBase = "https://web.microsoftstream.com/embed/video/" + IDENTIFIER_PLACEHOLDER + "?autoplay=false&showinfo=true";

        private const string EmbeddedYoutubeBase = "https://www.youtube.com/embed/" + IDENTIFIER_PLACEHOLDER;

        private const string EMBED_SEGMENT = "embed";

        /// <summary>
        /// A token that the templates above contain and that Replace swaps for the identifier; it
        /// is never compared with input.
        /// </summary>
        private const string IDENTIFIER_PLACEHOLDER = "a20b788d-7e5a-4058-8d80-3fbaee918e35";

        private const string STREAM_AUTHORITY = "web.microsoftstream.com";

        private const string YOUTUBE_AUTHORITY_FULL = "www.youtube.com";

        private const string YOUTUBE_AUTHORITY_SHORT = "youtu.be";

        private const string YOUTUBE_URL_QUERYPARAM = "v";

        public static bool IsVideoLink(string input)
        {
            if (!Uri.TryCreate(input, UriKind.Absolute, out var uri))
            {
                return false;
            }

            return TryGetYouTubeVideoIdentifier(uri, out _) || TryGetStreamVideoIdentifier(uri, out _);
        }

        /// <summary>
        /// Input that is not an absolute URI, or not a recognized video link, comes back unchanged.
        /// </summary>
        public static string ToEmbeddedLink(this string input)
        {
            if (!Uri.TryCreate(input, UriKind.Absolute, out var uri))
            {
                return input;
            }

            if (TryGetYouTubeVideoIdentifier(uri, out var youtubeIdentifier))
            {
                return EmbeddedYoutubeBase.Replace(IDENTIFIER_PLACEHOLDER, youtubeIdentifier);
            }

            if (TryGetStreamVideoIdentifier(uri, out var streamIdentifier))
            {
                return EmbeddedStreamBase.Replace(IDENTIFIER_PLACEHOLDER, streamIdentifier);
            }

            return input;
        }

        private static bool TryGetStreamVideoIdentifier(Uri uri, out string identifier)
        {
            identifier = string.Empty;

            // Plain http links are rejected here and in the YouTube check, so they are never
            // embedded.
            if (uri.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }

            // Authority includes any non-default port, so such URLs do not match. Example: the
            // path /video/abc on the Stream host has segments /, video/ and abc, and yields abc.
            if (uri.Authority.Equals(STREAM_AUTHORITY, StringComparison.InvariantCulture) && uri.Segments.Length > 1)
            {
                identifier = uri.Segments.Last();

                return true;
            }

            return false;
        }

        private static bool TryGetYouTubeVideoIdentifier(Uri uri, out string identifier)
        {
            identifier = string.Empty;

            if (uri.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }

            // Short links take the last path segment; the path /abc gives abc.
            if (uri.Authority.Equals(YOUTUBE_AUTHORITY_SHORT, StringComparison.InvariantCulture) && uri.Segments.Length > 1)
            {
                identifier = uri.Segments.Last();

                return true;
            }

            // For the path /embed/abc, Segments[1] is embed/, so the check trims the slash before
            // comparing. The identifier is the last segment, abc.
            if (uri.Authority.Equals(YOUTUBE_AUTHORITY_FULL, StringComparison.InvariantCulture)
                && uri.Segments.Length > 2
                && uri.Segments[1].TrimEnd('/').Equals(EMBED_SEGMENT, StringComparison.InvariantCulture))
            {
                identifier = uri.Segments.Last();

                return true;
            }

            if (uri.Authority.Equals(YOUTUBE_AUTHORITY_FULL, StringComparison.InvariantCulture))
            {
                // Any other path on the full YouTube host falls back to the v query parameter, as
                // in /watch?v=abc. When v is absent the identifier is null and the method returns
                // false.
                var queryString = HttpUtility.ParseQueryString(uri.Query);

                identifier = queryString[YOUTUBE_URL_QUERYPARAM]!;

                return !string.IsNullOrWhiteSpace(identifier);
            }

            return false;
        }
    }
}
