/*
 * Immutable message carrying a list of search facet values whose payload type is
 * AggregatedFacetInfo.
 */
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;

public record SetInfoTypeFiltersAction(List<EvvitorSearchFacetValue<AggregatedFacetInfo>> AggregatedFacets);
