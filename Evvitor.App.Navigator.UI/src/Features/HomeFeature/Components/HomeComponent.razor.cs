/*
 * Renders the authorized home page for the routes /{Company} and /{Company}/{TenantId} as a Fluxor
 * component. OnInitialized subscribes to slices of HomePageState, so changes to scope filters,
 * company id or tenant id flow into the search-args handlers and from there into dispatched
 * actions. Each change of the overview search args in turn dispatches a dashboard fetch.
 * BuildRenderTree lays out the home widgets and hands them state values plus callbacks back into
 * this component. The show-all callback turns dashboard args into search parameters and moves the
 * user to the search page.
 */
using System.Collections.Immutable;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.FooterFeature.Components;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Widgets;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[Authorize]
[Route("/{Company}")]
[Route("/{Company}/{TenantId}")]
public class HomeComponent : FluxorComponent
{
    [Parameter] public string Company { get; init; } = string.Empty;
    [Inject] private IDateService DateService { get; set; } = default!;
    [Inject] private INavigationService NavigationService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject] private IDispatcher Dispatcher { get; set; } = default!;

    /// <summary>
    /// Empty when the /{Company} route matched; OnParametersSet then leaves the tenant in state
    /// untouched.
    /// </summary>
    [Parameter] public string TenantId { get; init; } = string.Empty;
    [Inject] private IStateSelection<HomePageState, EvaluationWidgetSearchArgs> EvaluationWidgetSearchArgs { get; init; } = default!;
    [Inject] private IFeatureService FeatureService { get; init; } = default!;
    [Inject] private IState<GlobalState> GlobalState { get; init; } = default!;
    /// <summary>
    /// Company and tenant ids are two separate selection instances, each bound to its own selector
    /// in OnInitialized.
    /// </summary>
    [Inject] private IStateSelection<HomePageState, string> HomeCompanyId { get; init; } = default!;
    [Inject] private IStateSelection<HomePageState, string> HomeTenantId { get; init; } = default!;
    [Inject] private IStateSelection<HomePageState, DashboardSearchArgs> OverviewWidgetSearchArgs { get; init; } = default!;
    [Inject] private IStateSelection<HomePageState, ScopeFilterValueDto> ScopeFilters { get; init; } = default!;
    [Inject] private IState<HomePageState> State { get; init; } = default!;

    protected override void OnInitialized()
    {
        // The third argument is the callback Fluxor runs when the selected value changes; null
        // leaves the equality check at its default.
        ScopeFilters.Select(state => state.CurrentScopeFilters, null,
            (ScopeFilterValueDto value) =>
            {
                // `with` copies the current args and swaps in the new filters; the handler still
                // refuses to replace valid args with invalid ones.
                OnEvaluationWidgetSearchArgsChanged(State.Value.EvaluationWidgetSearchArgs with { CurrentScopeFilters = value });
                OnOverviewWidgetSearchArgsChanged(State.Value.OverviewWidgetSearchArgs with { ScopeFilters = value });
            });

        // The other id is read from its own selection at callback time, and SetInitalSearchArgs
        // only builds args that are still invalid, so an id change after both args are valid
        // rebuilds nothing.
        HomeCompanyId.Select(state => state.CompanyId, null,
            (string companyId) =>
            {
                SetInitalSearchArgs(companyId, HomeTenantId.Value);
            });

        HomeTenantId.Select(state => state.TenantId, null,
            (string tenantId) =>
            {
                SetInitalSearchArgs(HomeCompanyId.Value, tenantId);
            });

        // No callback here; this selection only supplies the current value for rendering and for
        // the validity guards.
        EvaluationWidgetSearchArgs.Select(state => state.EvaluationWidgetSearchArgs);

        // Any change of the overview args, including the initial one dispatched below, asks for
        // dashboard elements; the fetch method itself skips invalid args.
        OverviewWidgetSearchArgs.Select(state => state.OverviewWidgetSearchArgs, null,
            _ => DispatchGetDashboardElementsAction());

        // Runs after the subscriptions so the args it dispatches reach the callback above and
        // start the first dashboard fetch.
        SetInitalSearchArgs(HomeCompanyId.Value, HomeTenantId.Value);

        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // A blank route value must not overwrite a tenant already held in state.
        if (string.IsNullOrWhiteSpace(TenantId))
        {
            return;
        }

        // Runs on every parameter set, so the same tenant id can be dispatched again on re-render.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));
    }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor uses to diff renders; they must stay unique
    /// and stable, so new content gets new numbers instead of shifting existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-home");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container pt-12");

        builder.OpenComponent<SliderWidgetComponent>(4);
        builder.AddComponentParameter(5, "WidgetView", "home");
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n        ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "mt-8 lg:mt-16 mb-8 grid grid-cols-1 lg:grid-cols-2 gap-8");

        builder.OpenComponent<WelcomeWidgetComponent>(9);
        builder.AddComponentParameter(10, "User", GlobalState.Value.UserInfo);
        builder.AddComponentParameter(11, "ScopeFilterCount", ScopeFilterValueExtensions.Count(ScopeFilters.Value));
        // Callbacks created with this as receiver make the component re-render after the widget
        // raises them.
        builder.AddComponentParameter(12, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OpenActionModal));
        builder.AddComponentParameter(13, "OnOpenPersonalSettings", EventCallback.Factory.Create(this, OpenPersonalSettingsWidget));
        builder.AddComponentParameter(14, "WidgetView", "home");
        builder.CloseComponent();
        builder.AddMarkupContent(15, "\r\n            ");

        builder.OpenComponent<QuickLinksWidgetComponent>(16);
        builder.AddComponentParameter(17, "WidgetView", "home");
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(18, "\r\n    ");

        builder.OpenComponent<OverviewWidgetComponent>(19);
        builder.AddComponentParameter(20, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OpenActionModal));
        builder.AddComponentParameter(21, "OnSearchArgsChanged", EventCallback.Factory.Create<DashboardSearchArgs>(this, OnOverviewWidgetSearchArgsChanged));
        // The widget reports the clicked area, its current dashboard args and all facets as one
        // tuple, which ShowAllHandler takes apart.
        builder.AddComponentParameter(22, "OnShowAll",
            EventCallback.Factory.Create<(string, DashboardSearchArgs, ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>>)>(this, ShowAllHandler));
        builder.AddComponentParameter(23, "AllFacets", (IEnumerable<AggregatedFacetInfo>)GlobalState.Value.Facets);
        builder.AddComponentParameter(24, "SearchArgs", OverviewWidgetSearchArgs.Value);
        builder.AddComponentParameter(25, "WidgetView", "home");
        builder.CloseComponent();
        builder.AddMarkupContent(26, "\r\n    ");

        builder.OpenComponent<FullsizeWidgetComponent>(27);
        builder.AddComponentParameter(28, "WidgetView", "home");
        builder.CloseComponent();
        builder.AddMarkupContent(29, "\r\n    ");

        builder.OpenComponent<EvaluationWidgetComponent>(30);
        builder.AddComponentParameter(31, "OnSearchArgsChanged", EventCallback.Factory.Create<EvaluationWidgetSearchArgs>(this, OnEvaluationWidgetSearchArgsChanged));
        builder.AddComponentParameter(32, "SearchArgs", EvaluationWidgetSearchArgs.Value);
        builder.AddComponentParameter(33, "WidgetView", "home");
        builder.CloseComponent();
        builder.AddMarkupContent(34, "\r\n    ");

        builder.OpenComponent<ResourcesWidgetComponent>(35);
        builder.AddComponentParameter(36, "WidgetView", "home");
        builder.CloseComponent();
        builder.AddMarkupContent(37, "\r\n    ");

        builder.OpenComponent<FooterComponent>(38);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Invalid overview args, for example before company and tenant are known, never reach the
    /// dashboard request.
    /// </summary>
    private void DispatchGetDashboardElementsAction()
    {
        if (OverviewWidgetSearchArgs.Value.IsValid())
        {
            Dispatcher.Dispatch(new GetDashboardElementsAction(OverviewWidgetSearchArgs.Value));
        }
    }

    /// <summary>
    /// Flattens the consolidated types of every facet into area/id filter models; the HashSet drops
    /// duplicates as defined by the model's equality, so a type listed under two facets appears
    /// once.
    /// </summary>
    private HashSet<TypeOfInformationFilterModel> GetFullTypeFilterHashSet(ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> facetInfos)
    {
        return facetInfos.SelectMany(x => x.Value.ConsolidatedTypes)
            .Select(x => new TypeOfInformationFilterModel(x.AreaName, x.Id))
            .ToHashSet();
    }

    private void OnEvaluationWidgetSearchArgsChanged(EvaluationWidgetSearchArgs searchArgs)
    {
        // Rule: invalid args may replace invalid ones, and anything may replace invalid ones, but
        // invalid args never replace valid ones. Current valid and new invalid returns here;
        // current invalid and new invalid is dispatched.
        if (EvaluationWidgetSearchArgs.Value.IsValid() && !searchArgs.IsValid())
        {
            return;
        }

        Dispatcher.Dispatch(new SetEvaluationWidgetSearchArgsAction(searchArgs));
    }

    private void OnOverviewWidgetSearchArgsChanged(DashboardSearchArgs searchArgs)
    {
        // Same guard as for the evaluation args, applied to the overview args.
        if (OverviewWidgetSearchArgs.Value.IsValid() && !searchArgs.IsValid())
        {
            return;
        }

        Dispatcher.Dispatch(new SetOverviewWidgetSearchArgsAction(searchArgs));
    }

    /// <summary>
    /// With a null element only the visibility is set, so the modal shows whatever element state
    /// already holds.
    /// </summary>
    private void OpenActionModal(UiElement element)
    {
        if (element is not null)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(element));
        }

        Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
    }

    /// <summary>
    /// The welcome widget's personal-settings callback opens the scope filter panel.
    /// </summary>
    private void OpenPersonalSettingsWidget() =>
        Dispatcher.Dispatch(new SetScopeFilterVisibilityAction(true));

    /// <summary>
    /// Seeds only the args that are not valid yet, so args a user has already changed survive later
    /// company or tenant updates.
    /// </summary>
    private void SetInitalSearchArgs(string companyId, string tenantId)
    {
        if (!EvaluationWidgetSearchArgs.Value.IsValid())
        {
            // The default timespan is the year of the current UTC time, so just after local
            // midnight on New Year it can still be the previous year, or the next one.
            Timespan currentYear = Timespan.Create(DateTime.Now.ToUniversalTime().Year);
            EvaluationWidgetSearchArgs evaluationWidgetSearchArgs = new EvaluationWidgetSearchArgs(companyId, tenantId)
            {
                SelectedTimespan = currentYear,
                CurrentScopeFilters = ScopeFilters.Value
            };
            Dispatcher.Dispatch(new SetEvaluationWidgetSearchArgsAction(evaluationWidgetSearchArgs));
        }

        if (!OverviewWidgetSearchArgs.Value.IsValid())
        {
            // Areas are taken from the overview args in state, so the area list kept there is
            // preserved while ids and filters are filled in.
            DashboardSearchArgs overviewSearchArgs = new DashboardSearchArgs()
            {
                CompanyId = companyId,
                TenantId = tenantId,
                ScopeFilters = ScopeFilters.Value,
                Areas = State.Value.OverviewWidgetSearchArgs.Areas.ToList()
            };
            Dispatcher.Dispatch(new SetOverviewWidgetSearchArgsAction(overviewSearchArgs));
        }
    }

    /// <summary>
    /// If the dashboard args hold a type filter set for the clicked area, that set is reused;
    /// otherwise the search filters on every type of every facet, e.g. an area without its own
    /// entry searches all types.
    /// </summary>
    private void ShowAllHandler((string area, DashboardSearchArgs dashboardSearchArgs, ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> allFacets) showAllArgs)
    {
        SearchParameters searchParameters = new SearchParameters
        {
            SearchTerm = showAllArgs.dashboardSearchArgs.SearchTerm,
            UseScopeFilters = showAllArgs.dashboardSearchArgs.EnableScopeFilters,
            Assignees = showAllArgs.dashboardSearchArgs.Assignees,
            ValidFrom = showAllArgs.dashboardSearchArgs.ValidFrom,
            InfoTypeFilterValues = showAllArgs.dashboardSearchArgs.InfoTypeFilterValues.TryGetValue(showAllArgs.area, out var set)
                ? set
                : GetFullTypeFilterHashSet(showAllArgs.allFacets),
            SortBy = showAllArgs.dashboardSearchArgs.SortBy,
            SortOrder = showAllArgs.dashboardSearchArgs.SortOrder
        };

        // Navigation comes first, then the parameters are stored and the search started with the
        // same object, so the search page and the request share one set of parameters.
        NavigationService.NavigateToSearch(null, searchParameters);
        Dispatcher.Dispatch(new SetSearchParametersAction(searchParameters));
        Dispatcher.Dispatch(new SearchElementsAction(searchParameters));
    }
}
