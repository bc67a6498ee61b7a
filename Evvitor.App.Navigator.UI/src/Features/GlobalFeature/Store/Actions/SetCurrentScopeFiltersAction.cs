/*
 * Immutable record carrying scope filter values, declared non-nullable as its payload.
 */
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SetCurrentScopeFiltersAction(ScopeFilterValueDto ScopeFilters);
