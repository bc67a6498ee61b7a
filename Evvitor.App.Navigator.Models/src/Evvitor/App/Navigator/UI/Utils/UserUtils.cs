using System.Text.RegularExpressions;

namespace Evvitor.App.Navigator.UI.Utils;

public static class UserUtils
{
    /// <summary>
    /// Returns up to two upper-case initials, or "??" for blank input, e.g. "Anna Maria Berg" gives
    /// "AB".
    /// </summary>
    public static string GetUserInitials(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return "??";

        // Remove any punctuation, symbols, or numbers from the input string
        var cleanString = Regex.Replace(name, @"[\p{P}\p{S}\p{C}\p{N}]+", "");

        // Replace consecutive whitespace characters with a single space:
        cleanString = Regex.Replace(cleanString, @"\p{Z}+", " ");

        // Remove common name affixes such as Jr, Sr, and Roman numerals from the end of the string
        cleanString = Regex.Replace(cleanString.Trim(), @"\s+(?:[JS]R|I{1,3}|I[VX]|VI{0,3})$", "", RegexOptions.IgnoreCase);

        // Reduce the name to its initials
        cleanString = Regex.Replace(cleanString, @"^(\p{L})[^\s]*(?:\s+(?:\p{L}+\s+(?=\p{L}))?(?:(\p{L})\p{L}*)?)*?$", "$1$2").Trim();

        // Truncate the initials to a maximum of 2 characters
        if (cleanString.Length > 2) cleanString = cleanString.Substring(0, 2);

        // Input left empty after cleaning, such as digits only, gives an empty string rather than
        // "??".
        return cleanString.ToUpperInvariant();
    }
}
