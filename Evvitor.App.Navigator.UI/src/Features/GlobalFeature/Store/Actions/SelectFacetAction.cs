/*
 * Immutable message record carrying one aggregated facet info as payload.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SelectFacetAction(AggregatedFacetInfo Facet);
