/*
 * Immutable records for suggest requests and their results; callers set options with init
 * accessors, and results pair each matched document with its suggestion text, plus optional
 * autocomplete values and coverage.
 */
using System.Collections.Generic;
using Evvitor.Service.Search.Models.Autocomplete;

namespace Evvitor.Service.Search.Models.Suggest;

public record EvvitorSuggestOptions
{
	public EvvitorAutocompleteMode AutocompleteMode { get; init; }
	public string CompanyId { get; init; }
	public string Filter { get; init; }
	public bool? IsCurrentVersion { get; init; }
	public int Lcid { get; init; }
	public ViewMode Mode { get; init; }
	/// <summary>
	/// Defaults to true unless the caller overrides it in an initializer.
	/// </summary>
	public bool OnlyCurrentVersions { get; init; } = true;
	public string OrderBy { get; init; }
	public string SearchText { get; init; }
	public string Select { get; init; }
	public int? Size { get; init; }
	public string SuggesterName { get; init; } = "sg";
	public string Tenant { get; init; }
}

public record EvvitorSuggestResult<T>
{
	public T Document { get; init; }

	public string Text { get; init; }
}

public record EvvitorSuggestResults<T>
{
	public List<EvvitorAutocompleteValue> AutocompleteValues { get; init; }
	public double? Coverage { get; init; }

	/// <summary>
	/// Starts as an empty list so callers can enumerate it without a null check.
	/// </summary>
	public List<EvvitorSuggestResult<T>> Results { get; init; } = new();
}
