/*
 * Extension methods that return a copy of a search options record with clauses appended to its
 * Filter. Both builders quote values by doubling single quotes, then pass through
 * GetAppendedFilter, which joins the old filter and the new clause with a lowercase logical
 * operator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.Service.Search.Models.Utils;

public static class EvvitorSearchOptionsUtils
{
	public static T AppendAnyContainingElementsFilter<T>(
		this T source,
		string elementId,
		LogicalOperator appendOperator = LogicalOperator.And) where T : EvvitorSearchOptions
	{
		var newFilters = new List<string>
		{
		};

		var anyElementFilter = string.Empty;

		// A null or blank id leaves the options unchanged.
		if (string.IsNullOrWhiteSpace(elementId))
		{
			return source;
		}

		// Uppercases the id and doubles quotes so it stays one literal, e.g. "ab'c" becomes
		// "AB''C".
		var escapedElementId = elementId.ToUpperInvariant().Replace("'", "''");

		anyElementFilter +=
			$"(ContainingElements/any(element: element/VersionId eq '{escapedElementId}' or element/ContainerId eq '{escapedElementId}'))";


		newFilters.Add(anyElementFilter);

		return (T)(source with
		{
			Filter = GetAppendedFilter(source.Filter, appendOperator, newFilters.ToArray())
		});
	}

	public static T AppendFieldFilter<T>(
		this T source,
		string fieldName,
		IEnumerable<string> searchVariables,
		LogicalOperator combinationOperator = LogicalOperator.Or,
		LogicalOperator appendOperator = LogicalOperator.And,
		Parenthesis useParenthesis = Parenthesis.None
	) where T : EvvitorSearchOptions
	{
		// Drops nulls and materializes the values so Any and foreach enumerate them only once.
		searchVariables = searchVariables.Where(x => x != null).ToList();

		if (!searchVariables.Any() || string.IsNullOrWhiteSpace(fieldName))
		{
			return source;
		}

		var newFilters = new List<string>
		{
		};

		var fieldFilter = new StringBuilder();
		fieldFilter.Append('(');

		// Open adds an extra leading '(' and Close an extra trailing ')', so two calls can bracket
		// a group; values "A","B" with Or give "(Type eq 'A' or Type eq 'B')".
		switch (useParenthesis)
		{
			case Parenthesis.Open:
				fieldFilter.Append('(');
				break;
		}

		foreach (var searchVariable in searchVariables)
		{
			newFilters.Add($"{fieldName} eq '{searchVariable.Replace("'", "''")}'");
		}

		fieldFilter.AppendJoin($" {combinationOperator} ".ToLower(), newFilters);

		fieldFilter.Append(')');
		switch (useParenthesis)
		{
			case Parenthesis.Close:
				fieldFilter.Append(')');
				break;
		}


		return (T)(source with
		{
			Filter = GetAppendedFilter(source.Filter,
				appendOperator,
				new[] {fieldFilter.ToString()})
		});
	}

	/// <summary>
	/// A blank existing filter is skipped; e.g. "x eq 1" with And and "(y)" gives "x eq 1 and (y)",
	/// without wrapping the old filter.
	/// </summary>
	private static string GetAppendedFilter(
		string customFilterSource,
		LogicalOperator appendOperator,
		params string[] newFilters)
	{
		var currentFilters = new List<string>();

		if (!string.IsNullOrWhiteSpace(customFilterSource))
		{
			currentFilters.Add(customFilterSource);
		}

		currentFilters.AddRange(newFilters);

		return string.Join($" {appendOperator} ".ToLower(), currentFilters);
	}
}
