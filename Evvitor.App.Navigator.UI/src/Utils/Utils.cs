/*
 * Shared helpers: deep copies by JSON round trip, initials from a label, sort clauses for search
 * options, mark-tag highlighting in plain text or HTML, and a bool parser that also accepts 1 and
 * 0.
 */
using HtmlAgilityPack;
using System;
using Newtonsoft.Json;
using Evvitor.App.Navigator.Models;
using System.Linq;
using System.Text.RegularExpressions;

namespace Evvitor.App.Navigator.UI.Utils;

public static class Utils 
{
    /// <summary>
    /// Deserializes into the runtime type of t, so a derived instance comes back as that type; only
    /// the members the serializer writes are copied.
    /// </summary>
    public static T Clone<T>(this T t)
    {
        var obj = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(t), t.GetType());
        return (T) obj;
    }

    /// <summary>
    /// Takes the first character of each word split on spaces, slashes and brackets, then cuts to
    /// numberOfLetters, e.g. Quality Management (QM) gives QMQ and then QM. Blank input is returned
    /// as is.
    /// </summary>
    public static string GetAbbreviation(this string input, int numberOfLetters = 2)
    {
        if (numberOfLetters < 1)
        {
            throw new ArgumentException("Number of letters must be greater than 0", nameof(numberOfLetters));
        }

        if (string.IsNullOrWhiteSpace(input))
        {
            return input;
        }

        string abbreviation = string.Concat(input.Split([' ', '/', '(', ')'], StringSplitOptions.RemoveEmptyEntries).Select(word => word.Substring(0, 1)));
        if (abbreviation.Length <= numberOfLetters)
        {
            return abbreviation;
        }

        return abbreviation.Substring(0, numberOfLetters);
    }

    /// <summary>
    /// Default order sorts ascending and any other order descending, e.g. Name with a non-default
    /// order gives Name desc; unmapped values give null.
    /// </summary>
    public static string? GetSortByString(this SortBy sortBy, SortOrder sortByOrder = SortOrder.Default) =>
        sortBy switch
        {
            SortBy.ValidFrom => "ValidFrom " + (sortByOrder == SortOrder.Default ? "asc" : "desc"),
            SortBy.ReleasedOn => "ReleasedOn " + (sortByOrder == SortOrder.Default ? "asc" : "desc"),
            SortBy.ChangedOn => "ChangedOn " + (sortByOrder == SortOrder.Default ? "asc" : "desc"),
            SortBy.Name => "Name " + (sortByOrder == SortOrder.Default ? "asc" : "desc"),
            SortBy.Type => "ConsolidatedTypeName " + (sortByOrder == SortOrder.Default ? "asc" : "desc"),
            _ => null
        };

    public static string ReturnHighlightedText(this string input, string highlightTerm, bool caseSensitive = false, bool ignoreHtmlTags = false)
    {
        if (string.IsNullOrWhiteSpace(highlightTerm))
        {
            return input;        
        }

        // The term is escaped and captured, and (?i) makes the match case-insensitive unless
        // caseSensitive is set.
        var regex = new Regex((caseSensitive ? string.Empty : "(?i)") + "(" + Regex.Escape(highlightTerm) + ")");
        // Only text nodes are rewritten, so tag names and attributes are never wrapped.
        if (ignoreHtmlTags)
        {
            HtmlDocument htmlDocument = new();
            htmlDocument.LoadHtml(input);
            
            foreach (var node in htmlDocument.DocumentNode.DescendantsAndSelf().Where(n => n.NodeType == HtmlNodeType.Text))
            {
                node.InnerHtml = HighlightTextInHtml(regex, node.InnerHtml);
            }

            return htmlDocument.DocumentNode.OuterHtml;
        }

        return HighlightTextInHtml(regex, input);
    }

    /// <summary>
    /// Accepts what bool.TryParse accepts plus "1" and "0"; for other input it returns false, and
    /// result stays false from the failed TryParse.
    /// </summary>
    public static bool TryParseBool(this string input, out bool result)
    {
        if(bool.TryParse(input, out result))
        {
            return true;
        }
        switch (input)
        {
            case "1":
                result = true;
                return true;
            case "0":
                result = false;
                return true;
            default:
                return false;
        }
        
    }

    private static string HighlightTextInHtml(Regex regex, string input)
    {
        return regex.Replace(input, match => $"<mark class=\"highlight-top-bottom\">{match.Value}</mark>");
    }
}
