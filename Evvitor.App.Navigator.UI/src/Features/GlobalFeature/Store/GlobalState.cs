/*
 * Immutable Fluxor feature state registered under the name GlobalState, holding cultures,
 * configuration, company, user, settings, facets and scope filters. Its init-only properties mean
 * each change yields a new record instead of mutating this one.
 */
using System.Collections.Immutable;
using System.Globalization;
using Fluxor;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;

[FeatureState(Name = "GlobalState")]
public record GlobalState
{
    public ImmutableArray<EvvitorCulture> AvailableCultures { get; init; } = ImmutableArray<EvvitorCulture>.Empty;
    public Configuration Configuration { get; init; } = new();
    /// <summary>
    /// Starts as null despite the non-nullable type, so any read before it is assigned sees null;
    /// the same holds for CurrentCompany and TenantId.
    /// </summary>
    public string CurrentStorageTimezone { get; init; } = null!;
    public CompanyDto CurrentCompany { get; init; } = null!;
    public CultureInfo CurrentCulture { get; init; } = CultureInfo.InvariantCulture;
    /// <summary>
    /// Defaults to five empty lists and a false flag, so readers get empty filters rather than
    /// null.
    /// </summary>
    public ScopeFilterValueDto CurrentScopeFilters { get; init; } = new(new List<Guid>(), new List<Guid>(),
        new List<Guid>(), new List<string>(),
        new List<Guid>(), false);

    public ImmutableArray<AggregatedFacetInfo> Facets { get; init; } = ImmutableArray<AggregatedFacetInfo>.Empty;
    public bool PersonalSettingsWidgetIsVisible { get; init; }
    public LiveDataInfo LiveDataInfo { get; init; } = new();
    public SettingsDto Settings { get; init; } = new();
    public string TenantId { get; init; } = null!;
    public UserDto UserInfo { get; init; } = new();
}
