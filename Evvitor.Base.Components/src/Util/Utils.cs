using System.Net;
using System.Text.RegularExpressions;

namespace Evvitor.Base.Components.Util;

/// <summary>
/// Text helpers of the components.
/// </summary>
public static class Utils
{
    private static readonly Regex _tags = new("(<[^>]*>)", RegexOptions.Compiled);

    /// <summary>
    /// Marks every occurrence of <paramref name="highlightTerm"/> with &lt;mark&gt;. Plain text
    /// input is HTML-encoded first; with <paramref name="ignoreHtmlTags"/> the input is HTML and only
    /// its text between tags is marked.
    /// </summary>
    public static string ReturnHighlightedText(string input, string highlightTerm, bool caseSensitive, bool ignoreHtmlTags)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }
        var text = ignoreHtmlTags ? input : WebUtility.HtmlEncode(input);
        if (string.IsNullOrWhiteSpace(highlightTerm))
        {
            return text;
        }

        var term = ignoreHtmlTags ? highlightTerm : WebUtility.HtmlEncode(highlightTerm);
        var regex = new Regex(Regex.Escape(term), caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
        string Mark(string part) => regex.Replace(part, m => $"<mark class=\"highlight-top-bottom\">{m.Value}</mark>");

        return ignoreHtmlTags
            ? string.Concat(_tags.Split(text).Select(part => part.StartsWith('<') ? part : Mark(part)))
            : Mark(text);
    }
}
