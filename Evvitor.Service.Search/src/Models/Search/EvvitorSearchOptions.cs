/*
 * Carries one search request's parameters in a mostly init-only record, with defaults that match
 * every term ("*") and keep only current versions. WithSelectFrom sets the mutable Select property
 * to a semicolon-separated list of a type's serialized property names. That list is built once per
 * type by reflection and cached statically for all instances.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Text.Json.Serialization;

namespace Evvitor.Service.Search.Models.Search;

public record EvvitorSearchOptions
{
	/// <summary>
	/// Keyed by the element type's full name, and concurrent because every request on every thread
	/// shares it.
	/// </summary>
	private static readonly ConcurrentDictionary<string, string> _selects = new();

	public string? CompanyId { get; init; }

	public string? Facets { get; init; }

	public string? Filter { get; init; }

	public bool? IsCurrentVersion { get; init; }

	public bool IsDebug { get; init; }

	public int Lcid { get; init; }

	public ViewMode Mode { get; init; }

	public bool OnlyCurrentVersions { get; init; } = true;

	public string? OrderBy { get; init; }

	public bool SearchForPeoples { get; init; }

	public bool SearchInContent { get; init; }

	public bool SearchInDescriptions { get; init; }

	public EvvitorSearchMode SearchMode { get; init; }

	public string SearchText { get; init; } = "*";

	public string? Select { get; set; }

	public string? SearchFields { get; set; }

	public string? SessionId { get; init; }

	public int? Size { get; init; }

	public int? Skip { get; init; }

	public string? Tenant { get; init; }

	public EvvitorSearchOptions WithSelectFrom<TElement>()
	{
		// Types whose FullName is null, such as open generic parameters, throw
		// NotSupportedException. A racing GetOrAdd may run the factory twice, but each run yields
		// the same string.
		Select = _selects.GetOrAdd(
			typeof(TElement).FullName ??
				throw new NotSupportedException(),
			static _ =>
			{
				var builder = new StringBuilder();

				foreach (var prop in typeof(TElement).GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					//
					// MUST use same name and name casing as in Select endpoint.
					//

					if (prop.GetCustomAttribute<JsonIgnoreAttribute>() == null)
					{
						// JsonPropertyName overrides the property name. For example, a property
						// Name marked [JsonPropertyName("title")] contributes "title".
						if (prop.GetCustomAttribute<JsonPropertyNameAttribute>() is var names and not null)
						{
							builder.AppendFormat(";{0}", names.Name);
						}
						else
						{
							builder.AppendFormat(";{0}", prop.Name);
						}
					}
				}

				// Each name is prefixed with ';', so trimming turns ";A;B" into "A;B". A type with
				// no eligible properties gives an empty string.
				return builder.ToString().TrimStart(';');
			});

		// Returns this same instance, now changed, rather than a copy.
		return this;
	}
}
