/*
 * One search hit with its document, highlighted fragments and relevance score.
 */
namespace Evvitor.Service.Search.Models.Search;

public record EvvitorSearchResult<T>
{
	public T? Document { get; init; }

	public IDictionary<string, IList<string>>? Highlights { get; init; }

	public double? Score { get; init; }
}
