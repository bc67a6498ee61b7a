/*
 * Immutable message pairing element search results with a total count held separately.
 */
using Evvitor.App.Navigator.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SetElementsAction(List<EvvitorSearchResult<ElementResult>> Elements, long TotalCount);
