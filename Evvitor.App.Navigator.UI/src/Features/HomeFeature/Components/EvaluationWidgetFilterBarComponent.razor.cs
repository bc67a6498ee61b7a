/*
 * Renders the evaluation widget's filter bar and turns every user choice into a new
 * search-argument record for the parent. Each child filter's callback calls OnFilterChanged with
 * just the one value it changed. That method copies SearchArgs with the new value, validates the
 * copy and passes it to OnSearchArgsChanged. It then updates the local EvaluationFilters counters
 * that feed the clear-filters badge. The component never changes SearchArgs itself; new values
 * arrive only when the parent passes parameters again, and OnParametersSet then recomputes the
 * year list and the shown year.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Base.Components;
using Microsoft.Extensions.Localization;
using Fluxor;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[Authorize]
public class EvaluationWidgetFilterBarComponent : ComponentBase, IHandleEvent
{
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    
    /// <summary>
    /// Counts per state under the current filters; TotalCountPerState holds the unfiltered counts,
    /// and both go to the state chart.
    /// </summary>
    [Parameter] public Dictionary<string, int> CurrentCountPerState { get; init; } = new();
    [Parameter] public List<EvvitorSearchFacetValue<AggregatedFacetInfo>> Facets { get; init; } = new();
    [Parameter] public ElementDistribution FilteredElementDistribution { get; init; } = new();
    [Parameter] public EvaluationWidgetSearchArgs SearchArgs { get; init; } = new(selectedTimespan: null, enableScopeFilters: true);
    [Parameter] public Timespan SelectedTimespan { get; init; } = Timespan.Empty;
    [Parameter] public Dictionary<string, int> TotalCountPerState { get; init; } = new();
    [Parameter] public ElementDistribution TotalElementDistribution { get; init; } = new();
    [Parameter] public HashSet<TypeOfInformationFilterModel> TypeFilter { get; init; } = new();
    [Parameter] public List<UserRef> Users { get; init; } = new();
    [Parameter] public EventCallback<EvaluationWidgetSearchArgs> OnSearchArgsChanged { get; init; }
    
    /// <summary>
    /// Per-instance tallies of active filters, kept across renders. Only the handlers below change
    /// them, and ClearFilters shows their total.
    /// </summary>
    private EvaluationFiltersCount EvaluationFilters { get; init; } = new();
    private int[] SelectableYears { get; set; } = Array.Empty<int>();
    /// <summary>
    /// Year shown on the dropdown button; it is 1 when the selected timespan has no start.
    /// </summary>
    private int Year { get; set; }

    /// <summary>
    /// Replaces ComponentBase's event handling, which re-renders after each handled event. Here the
    /// callback only runs, so this component does not re-render after its own events and relies on
    /// the parent passing parameters again.
    /// </summary>
    Task IHandleEvent.HandleEventAsync(EventCallbackWorkItem item, object? arg)
    {
        return item.InvokeAsync(arg);
    }
    
    protected override void OnParametersSet()
    {
        // Years come from the unfiltered distribution, newest first, so the dropdown stays
        // complete while filters narrow the data; {2021, 2023, 2022} becomes [2023, 2022, 2021].
        SelectableYears = TotalElementDistribution
            .Years
            .OrderByDescending(x => x)
            .ToArray();

        Year = SearchArgs.SelectedTimespan.Start.HasValue
            ? SearchArgs.SelectedTimespan.Start.Value.Year
            : 1;
    }
    
    private EvaluationWidgetSearchArgs GetSearchArgs(Timespan timeSpan)
    {
        // Builds args with every filter reset (all supported states, no types, no assignees, empty
        // search) and the given timespan. Any other member of SearchArgs, such as
        // EnableScopeFilters, is copied unchanged by the with expression.
        return SearchArgs with
        {
            SelectedStates = EvaluationWidgetSearchArgs.SupportedStates,
            SelectedTimespan =  timeSpan,
            InfoTypeFilterValues = new HashSet<TypeOfInformationFilterModel>(),
            Assignees = new Assignees(),
            SearchTerm = string.Empty,
        };
    
    }
    
    /// <summary>
    /// Each argument left null means "keep the current value", so one callback can change a single
    /// filter without touching the others.
    /// </summary>
    private async Task OnFilterChanged(
        Timespan? selectedTimespan = null,
        string? searchTerm = null,
        Assignees? assignees = null,
        HashSet<TypeOfInformationFilterModel>? infoTypeFilterValues = null,
        IEnumerable<string>? selectedStates = null,
        bool? enableScoperFilter = null)
    {
        var searchArgs = SearchArgs with
        {
            // set filter modes
            SearchTerm = searchTerm ?? SearchArgs.SearchTerm,
            Assignees = assignees ?? SearchArgs.Assignees,
            InfoTypeFilterValues = infoTypeFilterValues ?? SearchArgs.InfoTypeFilterValues,
            SelectedStates = selectedStates?.ToImmutableList() ?? SearchArgs.SelectedStates,
            SelectedTimespan = selectedTimespan ?? SearchArgs.SelectedTimespan,
            
            EnableScopeFilters = enableScoperFilter.HasValue
                ? enableScoperFilter.Value
                : SearchArgs.EnableScopeFilters,
        };

        // Invalid combinations are dropped silently: the parent is not notified and the counters
        // stay as they were.
        if (!searchArgs.IsValid()) return;
        
        await OnSearchArgsChanged.InvokeAsync(searchArgs);

        // Counters are updated only for the argument that was passed, and only after the parent
        // has accepted the change. The scope toggle never changes a counter.
        if (searchTerm != null)
        {
            // A text search counts as at most one filter: "abc" gives 1, and an empty string
            // clears it to 0.
            EvaluationFilters.TextFilterCount = string.IsNullOrEmpty(searchTerm) ? 0 : 1;
        }

        if (assignees != null)
        {
            EvaluationFilters.AssignedAuthorsCount = assignees.Authors.Count;
            EvaluationFilters.AssignedResponsiblesCount = assignees.Responsibles.Count;
        }

        if (infoTypeFilterValues != null)
        {
            EvaluationFilters.TypeFiltersCount = infoTypeFilterValues.Count;
        }

        if (selectedTimespan != null)
        {
            // The timespan counts as one filter per month it spans, as returned by GetMonths.
            EvaluationFilters.MonthFiltersCount = selectedTimespan.GetMonths().Length;
        }

        if (selectedStates != null)
        {
            EvaluationFilters.StateFiltersCount = selectedStates.Count();
        }
    }

    private async Task ResetFiltersHandler()
    {
        // Keeps the year of the current timespan start, or the current calendar year if there is
        // none, and resets everything else. Unlike OnFilterChanged, this path does not call
        // IsValid.
        var selectedTimespan = Timespan.Create(SearchArgs.SelectedTimespan?.Start?.Year ?? DateTime.Now.Year);
        await OnSearchArgsChanged.InvokeAsync(GetSearchArgs(selectedTimespan));
        // Counters are cleared only after the parent callback has finished.
        EvaluationFilters.ClearFilters();
    }
    
    private async Task SelectYear(int year)
    {
        // Choosing a year also resets every other filter to its default, just as a reset does, and
        // the counters are cleared to match.
        await OnSearchArgsChanged.InvokeAsync(GetSearchArgs(Timespan.Create(year)));
        EvaluationFilters.ClearFilters();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-search-menu mt-8 mb-4 flex flex-col space-y-2 lg:flex-row lg:space-y-0 lg:space-x-1 lg:items-center lg:justify-between");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-1 flex flex-col space-y-1 md:flex-row md:space-x-1 md:space-y-0 md:items-center");

        // Sequence numbers are fixed constants per source position; keeping them stable lets the
        // renderer diff the tree between renders.
        builder.OpenComponent<TextFilter>(4);
        builder.AddComponentParameter(5, "Value", SearchArgs.SearchTerm);
        builder.AddComponentParameter(6, "OnValueChanged",
            EventCallback.Factory.Create<string>(this, value => OnFilterChanged(searchTerm: value)));
        builder.AddComponentParameter(7, "Placeholder",
            $"{Localizer["Widget_Evaluation_Search"]} ({Localizer["Search_WildcardReference"]})…");
        builder.CloseComponent();

        builder.OpenComponent<TypeFilter>(9);
        builder.AddComponentParameter(10, "TypesOfInformationFilter", SearchArgs.InfoTypeFilterValues);
        builder.AddComponentParameter(11, "Facets", (IEnumerable<EvvitorSearchFacetValue<AggregatedFacetInfo>>)Facets);
        builder.AddComponentParameter(12, "OnTypesOfInformationFilterChanged",
            EventCallback.Factory.Create<HashSet<TypeOfInformationFilterModel>>(this, value => OnFilterChanged(infoTypeFilterValues: value)));
        builder.CloseComponent();

        builder.OpenComponent<AssigneeFilter>(14);
        builder.AddComponentParameter(15, "AllUsers", (IEnumerable<UserRef>)Users);
        builder.AddComponentParameter(16, "CurrentlySelectedAssignees", SearchArgs.Assignees);
        builder.AddComponentParameter(17, "OnUsersChanged",
            EventCallback.Factory.Create<Assignees>(this, value => OnFilterChanged(assignees: value)));
        builder.CloseComponent();

        builder.OpenComponent<Dropdown>(19);
        builder.AddComponentParameter(20, "HideOnClick", true);
        // Toggle and Content are passed as RenderFragment attributes, so the Dropdown decides when
        // to render each; they read Year and SelectableYears at render time.
        builder.AddAttribute(21, "Toggle", (RenderFragment)(toggleBuilder =>
        {
            toggleBuilder.OpenElement(22, "button");
            toggleBuilder.AddAttribute(23, "type", "button");
            toggleBuilder.AddAttribute(24, "class", "btn btn--white w-full whitespace-nowrap");
            toggleBuilder.OpenElement(25, "span");
            toggleBuilder.AddContent(26, (string)Localizer["Widget_Evaluation_Year"]);
            toggleBuilder.AddContent(27, " ");
            toggleBuilder.AddContent(28, Year);
            toggleBuilder.CloseElement();
            toggleBuilder.AddMarkupContent(29, " <i class=\"text-trueGray-400 fas fa-chevron-down\"></i>");
            toggleBuilder.CloseElement();
        }));
        builder.AddAttribute(30, "Content", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(31, "div");
            contentBuilder.AddAttribute(32, "class", "w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-trueGray-800 text-sm");
            // Every year entry reuses sequences 33 to 39 and has no key, so the renderer matches
            // entries by their order in SelectableYears.
            foreach (var year in SelectableYears)
            {
                contentBuilder.OpenElement(33, "div");
                // Each iteration of foreach has its own year variable, so every row's click
                // handler selects its own year.
                contentBuilder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectYear(year)));
                contentBuilder.AddAttribute(35, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors truncate");
                contentBuilder.AddContent(36, year);
                contentBuilder.AddContent(37, " (");
                // The number in brackets is that year's count from the unfiltered distribution,
                // not the filtered one.
                contentBuilder.AddContent(38, TotalElementDistribution.GetCountByYear(year));
                contentBuilder.AddContent(39, ")");
                contentBuilder.CloseElement();
            }
            contentBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<ClearFilters>(41);
        // The badge shows the sum of the local counters, so it reflects choices made here rather
        // than what is in SearchArgs.
        builder.AddComponentParameter(42, "FilterCount", EvaluationFilters.GetCount());
        builder.AddComponentParameter(43, "OnResetFilters", EventCallback.Factory.Create(this, ResetFiltersHandler));
        builder.CloseComponent();

        builder.CloseElement();

        // The scope toggle appears only when at least one scope filter is present; its title shows
        // the same count.
        if (ScopeFilterValueExtensions.Count(SearchArgs.CurrentScopeFilters) > 0)
        {
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "flex items-center justify-end space-x-2 text-sm text-trueGray-500");
            builder.AddMarkupContent(46, "<i class=\"fas fa-user\"></i>");
            builder.OpenComponent<FormToggle>(47);
            builder.AddComponentParameter(48, "OnToggle",
                EventCallback.Factory.Create<bool>(this, value => OnFilterChanged(enableScoperFilter: value)));
            builder.AddComponentParameter(49, "Value", SearchArgs.EnableScopeFilters);
            builder.AddComponentParameter(50, "Title",
                (string)Localizer["UserFilter_Count", ScopeFilterValueExtensions.Count(SearchArgs.CurrentScopeFilters)]);
            builder.AddComponentParameter(51, "TitlePrefixed", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "grid gap-8 grid-cols-1 lg:grid-cols-2 mb-8");

        builder.OpenComponent<HorizontalBarChartFilter>(55);
        builder.AddComponentParameter(56, "Title", (string)Localizer["FilterBar_StateFilterTitle"]);
        // The state chart gets both filtered and total counts per state, plus the current
        // selection, and reports the new set of selected states.
        builder.AddComponentParameter(57, "RelativeCountPerValue", CurrentCountPerState);
        builder.AddComponentParameter(58, "TotalCountPerValue", TotalCountPerState);
        builder.AddComponentParameter(59, "CurrentlySelectedValues", SearchArgs.SelectedStates);
        builder.AddComponentParameter(60, "OnValueSelected",
            EventCallback.Factory.Create<IEnumerable<string>>(this, value => OnFilterChanged(selectedStates: value)));
        builder.CloseComponent();

        builder.OpenComponent<VerticalBarChartFilter>(62);
        // The time chart compares the filtered distribution with the total one. A timespan picked
        // there is counted by its months in OnFilterChanged.
        builder.AddComponentParameter(63, "SelectedTimespan", SearchArgs.SelectedTimespan);
        builder.AddComponentParameter(64, "TotalElementDistribution", TotalElementDistribution);
        builder.AddComponentParameter(65, "FilteredElementDistribution", FilteredElementDistribution);
        builder.AddComponentParameter(66, "OnValueSelected",
            EventCallback.Factory.Create<Timespan>(this, value => OnFilterChanged(selectedTimespan: value)));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
