/*
 * Shows a journal element's related items in two tabs, resources and occurs-in, and hands
 * filtering, paging and sorting back to the parent through callbacks. On each parameter set it
 * copies the incoming items, counts and relation names into a view model keyed by tab id. The user
 * handlers update that tab's page and search args, then ApplyFilters picks the matching callback.
 * The parent answers with new items and totals as parameters, which are copied in again.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.LearnMoreModalFeature;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Fluxor;
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.RelationsWidget;

[Authorize]
public partial class RelationsComponent : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter]
    public IBasicJournalElement Element { get; init; } = new JournalElement();

    [Parameter]
    public bool ElementsAreLoading { get; set; }

    /// <summary>
    /// The initial totals decide tab visibility, while the plain totals below drive paging; they
    /// are kept apart so a filter that yields zero results does not hide its tab.
    /// </summary>
    [Parameter]
    public int InitialOccursInTotalCount { get; set; }

    [Parameter]
    public int InitialResourcesTotalCount { get; set; }

    [Parameter]
    public EventCallback<RelationWidgetSearchArgs> OnOccursInSearchArgsChanged { get; init; }

    [Parameter]
    public EventCallback<UiElement> OnOpenActionModal { get; init; }

    [Parameter]
    public EventCallback<RelationWidgetSearchArgs> OnResourcesSearchArgsChanged { get; init; }

    [Parameter]
    public int OccursInTotalCount { get; set; }

    [Parameter]
    public IEnumerable<IHasFullInformation> OccursIn { get; init; } = [];

    [Parameter]
    public ImmutableList<string> OccursInRelationNames { get; init; } = [];

    [Parameter]
    public ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> OccursInTypeFacets { get; init; } = [];

    [Parameter]
    public ImmutableList<string> ResourceRelationNames { get; init; } = [];

    [Parameter]
    public IEnumerable<IHasFullInformation> Resources { get; init; } = [];

    [Parameter]
    public int ResourcesTotalCount { get; init; }

    [Parameter]
    public ImmutableList<EvvitorSearchFacetValue<AggregatedFacetInfo>> ResourcesTypeFacets { get; init; } = [];

    private FlatFilterWithCallbackDropdown<MultiselectItem>? OccursInRelationNameDropdown { get; set; }

    private TypeFilter? OccursInTypeDropdown { get; set; }

    /// <summary>
    /// The float cast avoids integer division before Ceiling, so a total one above a multiple of
    /// PAGE_SIZE adds a page. A missing key counts as 1 item and a zero total is raised by Max, so
    /// there is always at least one page.
    /// </summary>
    private int PageCount => Math.Max(1, (int)Math.Ceiling((float)ViewModel.TotalCount.GetValueOrDefault(ViewModel.ActiveTabId, 1) / RelationWidgetViewModel.PAGE_SIZE));

    /// <summary>
    /// Holds per-tab state in dictionaries keyed by RESOURCES or OCCURS_IN, plus the active tab id
    /// and the sort shared by both tabs.
    /// </summary>
    private RelationWidgetViewModel ViewModel { get; init; } = new();

    private FlatFilterWithCallbackDropdown<MultiselectItem>? ResourcesRelationNameDropdown { get; set; }

    private TypeFilter? ResourcesTypeDropdown { get; set; }

    private bool ShowLearnMoreModal { get; set; }

    private TabSet? TabSetRef { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // These four dictionaries are rebuilt from scratch on every parameter set, so values from
        // earlier renders are dropped rather than merged.
        ViewModel.Relations = new()
        {
            { RelationWidgetViewModel.RESOURCES, Resources.ToList()! },
            { RelationWidgetViewModel.OCCURS_IN, OccursIn.ToList()! }
        };

        ViewModel.InitialTotalCount = new()
        {
            { RelationWidgetViewModel.RESOURCES, InitialResourcesTotalCount },
            { RelationWidgetViewModel.OCCURS_IN, InitialOccursInTotalCount }
        };

        ViewModel.TotalCount = new()
        {
            { RelationWidgetViewModel.RESOURCES, ResourcesTotalCount },
            { RelationWidgetViewModel.OCCURS_IN, OccursInTotalCount }
        };

        ViewModel.RelationNames = new()
        {
            { RelationWidgetViewModel.RESOURCES, ResourceRelationNames },
            { RelationWidgetViewModel.OCCURS_IN, OccursInRelationNames }
        };

        ViewModel.IsTabVisible[RelationWidgetViewModel.RESOURCES] =
            ViewModel.InitialTotalCount[RelationWidgetViewModel.RESOURCES] > 0;
        ViewModel.IsTabVisible[RelationWidgetViewModel.OCCURS_IN] =
            ViewModel.InitialTotalCount[RelationWidgetViewModel.OCCURS_IN] > 0;

        // Only switches away from resources when it has no initial items; it never switches back,
        // so a tab chosen earlier stays active. If both tabs are empty, occurs-in ends up active.
        if (!ViewModel.IsTabVisible[RelationWidgetViewModel.RESOURCES])
        {
            ViewModel.ActiveTabId = RelationWidgetViewModel.OCCURS_IN;
        }

        await InvokeAsync(StateHasChanged);

        await base.OnParametersSetAsync();
    }

    private List<MultiselectItem> AllRelationNames(string key)
        => ViewModel.RelationNames[key].ToMultiselectItemList();

    /// <summary>
    /// Any key other than the two tab constants sends no callback.
    /// </summary>
    private async Task ApplyFilters(string key)
    {
        if (key == RelationWidgetViewModel.RESOURCES)
        {
            await ApplyResourceFilters();
        }
        else if (key == RelationWidgetViewModel.OCCURS_IN)
        {
            await ApplyOccursInFilters();
        }
    }

    /// <summary>
    /// Only the active tab's page is reset to 1; the other tab is re-queried with whatever page it
    /// last had.
    /// </summary>
    private async Task ApplyFiltersToAllTabs()
    {
        ViewModel.CurrentPages[ViewModel.ActiveTabId] = 1;
        await ApplyResourceFilters();
        await ApplyOccursInFilters();
    }

    private async Task ApplyOccursInFilters()
    {
        // No callback is raised until this tab has stored search args.
        if (!ViewModel.SearchArgs.TryGetValue(RelationWidgetViewModel.OCCURS_IN, out var args))
        {
            return;
        }

        // The record copy adds paging and sort to the stored args without writing them back, so
        // SearchArgs keeps only the filter fields. A tab with no page entry asks for page 1.
        await OnOccursInSearchArgsChanged.InvokeAsync(args with
            {
                Page = ViewModel.CurrentPages.GetValueOrDefault(RelationWidgetViewModel.OCCURS_IN, 1),
                PageSize = RelationWidgetViewModel.PAGE_SIZE,
                SortBy = ViewModel.SortBy,
                SortOrder = ViewModel.SortOrder
            }
        );
    }

    private async Task ApplyResourceFilters()
    {
        if (!ViewModel.SearchArgs.TryGetValue(RelationWidgetViewModel.RESOURCES, out var args))
        {
            return;
        }

        await OnResourcesSearchArgsChanged.InvokeAsync(args with
            {
                Page = ViewModel.CurrentPages.GetValueOrDefault(RelationWidgetViewModel.RESOURCES, 1),
                PageSize = RelationWidgetViewModel.PAGE_SIZE,
                SortBy = ViewModel.SortBy,
                SortOrder = ViewModel.SortOrder
            }
        );
    }

    private void CloseLearnMoreModal()
    {
        ShowLearnMoreModal = false;
    }

    /// <summary>
    /// Adds one per selected relation name, one per selected type and one for any filter text; for
    /// example 2 names, 1 type and the text "abc" give 4.
    /// </summary>
    private int GetFilterCount(string key)
        => (ViewModel.SearchArgs.GetValueOrDefault(key)?.SelectedRelationNames.Count ?? 0)
           + (ViewModel.SearchArgs.GetValueOrDefault(key)?.SelectedTypes.Count ?? 0)
           + (string.IsNullOrEmpty(ViewModel.SearchArgs.GetValueOrDefault(key)!.FilterText)
               ? 0
               : 1);

    private void OnActiveTabChangedHandler(string tabId)
    {
        // A null tab id falls back to the resources tab.
        ViewModel.ActiveTabId = tabId ?? RelationWidgetViewModel.RESOURCES;
    }

    private async Task OnFilterTextChanged(string filterText)
    {
        // Any change to the filter can shrink the result set, so the page goes back to 1 before
        // the query is re-sent.
        ViewModel.CurrentPages[ViewModel.ActiveTabId] = 1;

        ViewModel.SearchArgs[ViewModel.ActiveTabId] = ViewModel.ActiveTabSearchArgs with
        {
            FilterText = filterText
        };

        await ApplyFilters(ViewModel.ActiveTabId);
    }

    private async Task OnRelationNameFilterChanged(HashSet<MultiselectItem> relationNameList)
    {
        ViewModel.CurrentPages[ViewModel.ActiveTabId] = 1;

        ViewModel.SearchArgs[ViewModel.ActiveTabId] = ViewModel.ActiveTabSearchArgs with
        {
            SelectedRelationNames = relationNameList.Select(x => x.Name).ToHashSet()
        };

        await ApplyFilters(ViewModel.ActiveTabId);
    }

    private async Task OnTypeFilterChanged(HashSet<TypeOfInformationFilterModel> typeList)
    {
        ViewModel.CurrentPages[ViewModel.ActiveTabId] = 1;

        // The full type models are kept per tab for the type filter, while the search args carry
        // only their type ids.
        ViewModel.TypesOfInformationFilter[ViewModel.ActiveTabId] = typeList.ToHashSet();
        ViewModel.SearchArgs[ViewModel.ActiveTabId] = ViewModel.ActiveTabSearchArgs with
        {
            SelectedTypes = ViewModel.TypesOfInformationFilter[ViewModel.ActiveTabId].Select(x => x.TypeId).ToHashSet()
        };

        await ApplyFilters(ViewModel.ActiveTabId);
    }

    private async Task PageHasChanged(int page)
    {
        // Unlike the filter handlers, paging keeps the current filters and changes only the active
        // tab's page.
        ViewModel.CurrentPages[ViewModel.ActiveTabId] = page;
        await ApplyFilters(ViewModel.ActiveTabId);
    }

    private async Task ResetFiltersHandler(string key)
    {
        ViewModel.CurrentPages[key] = 1;
        ViewModel.TypesOfInformationFilter[key] = [];

        // Unlike the apply methods, this indexer requires search args for the key to exist and
        // throws KeyNotFoundException otherwise.
        ViewModel.SearchArgs[key] = ViewModel.SearchArgs[key] with
        {
            FilterText = null,
            SelectedTypes = [],
            SelectedRelationNames = [],
        };

        // The relation-name dropdown keeps its own selection, so it is cleared here to match the
        // emptied args.
        if (key == RelationWidgetViewModel.RESOURCES)
        {
            await ResourcesRelationNameDropdown!.ClearFilterAsync();
        }
        else if (key == RelationWidgetViewModel.OCCURS_IN)
        {
            await OccursInRelationNameDropdown!.ClearFilterAsync();
        }

        await ApplyFilters(key);
    }

    private void ShowLearnMoreModalHandler()
    {
        ShowLearnMoreModal = true;
    }

    private async Task SortingChangedHandler(SortBy sortBy, SortOrder sortOrder)
    {
        // Sorting is shared by both tabs, so both are re-queried with the new order.
        ViewModel.SortBy = sortBy;
        ViewModel.SortOrder = sortOrder;

        await ApplyFiltersToAllTabs();
    }
}
