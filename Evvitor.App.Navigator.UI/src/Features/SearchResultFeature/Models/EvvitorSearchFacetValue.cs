/*
 * Pairs a facet value of any type with an optional count.
 */
namespace Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

public record EvvitorSearchFacetValue<T>(T Value, long? Count);
