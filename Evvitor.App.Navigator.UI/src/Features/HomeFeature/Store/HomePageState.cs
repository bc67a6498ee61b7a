/*
 * Immutable Fluxor feature state for the home page, registered under the name HomePageState. Every
 * property is init-only, so reducers produce changed copies instead of mutating. Collections and
 * search arguments start as empty, non-null values, while the three ids start as null.
 */
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Fluxor;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Store;

[FeatureState(Name = "HomePageState")]
public record HomePageState
{
    public string? CompanyId { get; init; }

    public ScopeFilterValueDto CurrentScopeFilters { get; init; } =
        new ScopeFilterValueDto(new List<Guid>(), new List<Guid>(), new List<Guid>(), new List<string>(), new List<Guid>());

    public string? CurrentUserId { get; init; }

    public ImmutableDictionary<string, ElementCollection> Elements { get; init; } = ImmutableDictionary<string, ElementCollection>.Empty;

    public EvaluationWidgetSearchArgs EvaluationWidgetSearchArgs { get; init; } = new();

    public DashboardSearchArgs OverviewWidgetSearchArgs { get; init; } = new();

    public string? TenantId { get; init; }
}
