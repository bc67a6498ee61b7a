/*
 * Covers the helper extensions: which sort keys count as dates, lookups in dictionaries keyed by
 * culture id with their fallbacks, and reducing user names to initials. The current-culture test
 * switches the thread's CurrentCulture and restores it in finally, so later tests on the same
 * thread are unaffected.
 */
using System.Globalization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.Models.SortByUtils;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.Tests.Models;

/// <summary>
/// 005's helpers: date sort keys, culture lookup in per-language dictionaries and user initials.
/// </summary>
public class ModelUtilsTests
{
    [Theory]
    [InlineData(SortBy.ValidFrom, true)]
    [InlineData(SortBy.ReleasedOn, true)]
    [InlineData(SortBy.ChangedOn, true)]
    [InlineData(SortBy.Relevance, false)]
    [InlineData(SortBy.Name, false)]
    [InlineData(SortBy.ConsolidatedTypeName, false)]
    public void SortedByDate_IsTrueForDateKeysOnly(SortBy sortBy, bool expected)
    {
        // Only ValidFrom, ReleasedOn and ChangedOn count as date keys.
        Assert.Equal(expected, sortBy.SortedByDate());
    }

    [Fact]
    public void GetByCultureOrDefault_FallsBackWhenKeyOrDictionaryIsMissing()
    {
        var texts = new Dictionary<int, string> { [1031] = "Hallo" };

        Assert.Equal("Hallo", texts.GetByCultureOrDefault(1031));
        // A missing key yields the given default. A null dictionary yields it too, rather than
        // throwing.
        Assert.Equal("none", texts.GetByCultureOrDefault(1033, "none"));
        Assert.Equal("none", ((IDictionary<int, string>)null).GetByCultureOrDefault(1031, "none"));
    }

    [Fact]
    public void GetByCurrentCultureOrDefault_PrefersCurrentCultureThenFirstEntry()
    {
        var previous = CultureInfo.CurrentCulture;
        try
        {
            // The culture id of de-DE is 1031, so this makes the 1031 entry the current culture's
            // entry.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var withCurrent = new Dictionary<int, string> { [1033] = "Hello", [1031] = "Hallo" };
            var withoutCurrent = new Dictionary<int, string> { [1033] = "Hello", [1036] = "Bonjour" };

            Assert.Equal("Hallo", withCurrent.GetByCurrentCultureOrDefault());
            // With no entry for the current culture, the first entry is returned: "Hello" in
            // insertion order.
            Assert.Equal("Hello", withoutCurrent.GetByCurrentCultureOrDefault());
            Assert.Equal("none", new Dictionary<int, string>().GetByCurrentCultureOrDefault("none"));
            // An entry whose value is null counts as missing, and the default "none" is returned.
            Assert.Equal("none", new Dictionary<int, string> { [1033] = null }.GetByCurrentCultureOrDefault("none"));
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    /// <summary>
    /// The expected initials come from the first and last real name words: "jr" and "III" are
    /// skipped, and a single name gives one letter. A blank name gives "??", while digits only give
    /// "".
    /// </summary>
    [Theory]
    [InlineData("Anna Maria Berg", "AB")]
    [InlineData("john smith jr", "JS")]
    [InlineData("O'Neil, Peter III", "OP")]
    [InlineData("Cher", "C")]
    [InlineData("   ", "??")]
    [InlineData("1234", "")]
    public void GetUserInitials_ReducesNamesToTwoInitials(string name, string expected)
    {
        Assert.Equal(expected, UserUtils.GetUserInitials(name));
    }
}
