/*
 * One page of search hits with total count, coverage and facet buckets. Its collections default to
 * empty, not null.
 */
namespace Evvitor.Service.Search.Models.Search;

public record EvvitorSearchResults<T>
{
	public double? Coverage { get; init; }

	public Dictionary<string, List<EvvitorSearchFacetResult>> Facets { get; init; } = [];

	public string? RawAzureRequestBody { get; set; }

	public long? TotalCount { get; init; }

	public List<EvvitorSearchResult<T>> Values { get; init; } = [];
}
