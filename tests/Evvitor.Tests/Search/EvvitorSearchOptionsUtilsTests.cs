/*
 * Checks how AppendFieldFilter and AppendAnyContainingElementsFilter build OData filter text on
 * search options. Values are quoted with inner single quotes doubled and null values dropped. The
 * result is a new options object unless there is nothing to add.
 */
using Evvitor.Service.Search.Models.Search;
using Evvitor.Service.Search.Models.Utils;

namespace Evvitor.Tests.Search;

/// <summary>
/// The OData filters that EvvitorSearchOptionsUtils appends to search options.
/// </summary>
public class EvvitorSearchOptionsUtilsTests
{
    /// <summary>
    /// Row two traced: a and o'k join with "and" into (Type eq 'a' and Type eq 'o''k'), Open adds a
    /// leading parenthesis, and "or" joins that to X. Row three shows a blank filter treated like
    /// null, with Close adding a trailing parenthesis.
    /// </summary>
    [Theory]
    [InlineData(null, LogicalOperator.Or, LogicalOperator.And, Parenthesis.None, "(Type eq 'a' or Type eq 'o''k')")]
    [InlineData("X", LogicalOperator.And, LogicalOperator.Or, Parenthesis.Open, "X or ((Type eq 'a' and Type eq 'o''k')")]
    [InlineData(" ", LogicalOperator.Or, LogicalOperator.And, Parenthesis.Close, "(Type eq 'a' or Type eq 'o''k'))")]
    public void AppendFieldFilter_JoinsTheValuesAndAppendsThemToTheFilter(string filter, LogicalOperator combination, LogicalOperator append, Parenthesis parenthesis, string expected)
    {
        var options = new EvvitorSearchOptions { Filter = filter };

        var result = options.AppendFieldFilter("Type", ["a", null, "o'k"], combination, append, parenthesis);

        Assert.Equal(expected, result.Filter);
        // The source options keep their filter, so the method returns a changed copy.
        Assert.Equal(filter, options.Filter);
    }

    /// <summary>
    /// A list of only nulls or a blank field leaves nothing to append, so the same instance comes
    /// back.
    /// </summary>
    [Theory]
    [InlineData("Type", new string[] { null })]
    [InlineData(" ", new[] { "a" })]
    public void AppendFieldFilter_WithoutValuesOrField_ReturnsTheSameOptions(string field, string[] values)
    {
        var options = new EvvitorSearchOptions { Filter = "X" };

        Assert.Same(options, options.AppendFieldFilter(field, values));
    }

    [Fact]
    public void AppendAnyContainingElementsFilter_MatchesTheUpperCasedIdAsVersionOrContainer()
    {
        var options = new EvvitorUsersSearchOptionsProbe();

        // A blank id returns the same instance; otherwise the id is upper-cased, quote-doubled,
        // matched against VersionId or ContainerId and joined to the existing filter with and.
        Assert.Same(options, options.AppendAnyContainingElementsFilter(" "));
        Assert.Equal(
            "Facet eq 'x' and (ContainingElements/any(element: element/VersionId eq 'AB''C' or element/ContainerId eq 'AB''C'))",
            options.AppendAnyContainingElementsFilter("ab'c").Filter);
    }

    /// <summary>
    /// Options of a derived type, so the copy keeps the caller's type.
    /// </summary>
    private record EvvitorUsersSearchOptionsProbe : EvvitorSearchOptions
    {
        public EvvitorUsersSearchOptionsProbe() => Filter = "Facet eq 'x'";
    }
}
