/*
 * Renders the header bar of a full-screen graphic view and handles its search box, live-data
 * toggle, layout switching and modal openers. Typing in the search box restarts a one-shot timer,
 * and when the timer fires it fetches up to seven element suggestions plus autocomplete values for
 * the current term. Arrow keys move a highlight through those suggestions. Enter either opens the
 * highlighted element or dispatches a full search. At initialization the component counts
 * live-data elements and, when there are any, fills a per-range count map from local storage or
 * the live-data service. Global and search state arrive through Fluxor selections and action
 * subscriptions, which trigger re-renders.
 */
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using System.Timers;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public partial class FullScreenHeaderComponent : FluxorComponent
{
    private bool _liveDataButtonEnabled = false;
    private bool _showLiveDataButton = false;
    /// <summary>
    /// Maps each live-data picker range id to the number of live-data entries found for that range;
    /// filled once in OnInitializedAsync.
    /// </summary>
    private Dictionary<int, int> _liveDataMappingPerTimeRange = new();
    private List<RangePreset> _liveDataPickerDateRanges = new();
    /// <summary>
    /// Bound to the start-search button so Enter can move focus onto it before a search or
    /// navigation runs.
    /// </summary>
    private ElementReference _startSearchButton;
    [Parameter] public List<LayoutType> AvailableLayouts { get; init; }
    [Parameter] public string CompanyId { get; init; }

    [Parameter] public DetailsInformation DetailsInformation { get; init; } = new DetailsInformation();

    [Parameter] public bool DetailsModalToggle { get; init; } = false;

    [Parameter] public Guid ElementId { get; init; }

    [Parameter] public UiElement Element { get; init; } = UiElement.Empty;

    [Parameter] public bool IsEditorGraphicExisting { get; init; } = false;

    [Parameter] public IEnumerable<Link> Manuals { get; init; } = new List<Link>();

    [Parameter] public EventCallback<bool> OnDetailsModalToggle { get; init; }

    [Parameter] public EventCallback<string> OnLayoutChanged { get; init; }

    [Parameter] public EventCallback<Guid> OnOpenDetailModal { get; init; }
    [Inject] private IActionSubscriber ActionSubscriber { get; init; }
    /// <summary>
    /// Null when the user info or its current storage is missing, because of the null-conditional
    /// chain.
    /// </summary>
    private string CurrentStorageId => GlobalState.Value.UserInfo?.CurrentStorage?.Id;
    /// <summary>
    /// The suggestion highlighted with the arrow keys; null means Enter runs a full search instead
    /// of opening an element.
    /// </summary>
    private ElementItem CurrentSuggestedResult { get; set; } = null;
    [Inject] private IDateService DateService { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IFavoriteService FavoriteService { get; init; }
    [Inject] private IFeatureService FeatureService { get; init; }
    [Inject] private IState<GlobalState> GlobalState { get; init; }
    [Inject] private IStateSelection<GlobalState, LiveDataInfo> LiveDataInfo { get; init; }
    [Inject] private ILiveDataService LiveDataService { get; init; }
    private bool LoadingSuggestions { get; set; } = false;
    [Inject] private ILocalStorageServiceForSpecificRange LocalStorageServiceForSpecificRange { get; init; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    private string CurrentSearchTerm { get; set; } = string.Empty;
    private int ScopeFilterCount => GlobalState.Value.CurrentScopeFilters.Count();
    [Inject] private ISearchApi SearchApi { get; init; }
    private bool ResetSearchDisabled { get; set; } = true;
    [Inject] private IState<SearchResultState> SearchState { get; init; }
    private bool ShowSuggestions { get; set; } = false;
    private List<ElementItem> SuggestedResults { get; } = new List<ElementItem>();
    /// <summary>
    /// Total hit count reported by the search response, which can exceed the at most seven entries
    /// held in SuggestedResults.
    /// </summary>
    private long? SuggestionsFullCount { get; set; } = 0;
    private System.Timers.Timer SuggestionTimer { get; set; }
    [Inject] private IStateSelection<GlobalState, UserDto> UserInfo { get; init; }
    private List<EvvitorAutocompleteValue> AutocompleteValues { get; } = new List<EvvitorAutocompleteValue>();

    private static string GetLayoutName(LayoutType layoutInfo)
    {
        // A null layout gives an empty string; otherwise name and orientation are joined and
        // lowercased, so "swimlane-roles" with an orientation formatting as "Vertical" gives
        // "swimlane-roles_vertical".
        return (layoutInfo == null ? string.Empty : $"{layoutInfo.Name}_{layoutInfo.Orientation}").ToLower();
    }
    protected override async Task OnInitializedAsync()
    {
        CurrentSearchTerm = SearchState.Value.SearchParameters.SearchTerm;
        // Selections must be set before their Value is read, as in the SetLiveDataCountAction
        // handler and the cache key below.
        LiveDataInfo.Select(state => state.LiveDataInfo);
        UserInfo.Select(state => state.UserInfo);
        ActionSubscriber.SubscribeToAction<SetCurrentStorageAction>(this, (action) =>
        {
            StateHasChanged();
        });
        ActionSubscriber.SubscribeToAction<SetCompanyAction>(this, (action) =>
        {
            StateHasChanged();
        });
        ActionSubscriber.SubscribeToAction<SetSearchParametersAction>(this, (action) =>
        {
            CurrentSearchTerm = action.SearchParameters.SearchTerm;
            StateHasChanged();
        });
        ActionSubscriber.SubscribeToAction<LoadLiveDataAction>(this, (action) =>
        {
            StateHasChanged();
        });
        SubscribeToAction<SetLiveDataCountAction>(action =>
        {
            // Syncs the toggle with the ShowLiveData flag held in the global live-data info,
            // falling back to off when that info is absent.
            _liveDataButtonEnabled = LiveDataInfo?.Value?.ShowLiveData ?? false;
        });

        // One-shot 300 ms debounce: AutoReset false makes it fire once per Start, and each key
        // press stops and restarts it.
        SuggestionTimer = new System.Timers.Timer
        {
            AutoReset = false,
            Interval = 300,
            Enabled = false
        };

        var numberOfLiveDataElements = await LiveDataService.GetNumberOfElementsWithLiveData(ElementId);
        _showLiveDataButton = numberOfLiveDataElements > 0;
        if (_showLiveDataButton)
        {
            _liveDataPickerDateRanges = DateRanges();
            foreach (var timeRange in _liveDataPickerDateRanges)
            {
                // Cache key combines user id, element id and the year, month and day of both range
                // ends, so each user, element and preset range is cached separately.
                var key = $"{UserInfo.Value.Id}_{Element.ElementId}_{timeRange.StartDate.Year}_{timeRange.StartDate.Month}_{timeRange.StartDate.Day}_{timeRange.EndDate.Year}_{timeRange.EndDate.Month}_{timeRange.EndDate.Day}";
                var liveDataFromCache = await LocalStorageServiceForSpecificRange.GetItemAsync<List<LiveDataDto>>(key);
                var liveData = liveDataFromCache ?? await LiveDataService.GetLiveDataInSpecificDateRange(Element.ElementId, timeRange.StartDate, timeRange.EndDate);
                // Written back even on a cache hit, so the 15-minute expiry restarts on every
                // initialization.
                await LocalStorageServiceForSpecificRange.SetItemAsync(key, liveData, DateTime.UtcNow.AddMinutes(15));
                _liveDataMappingPerTimeRange.Add(timeRange.Id, liveData.Count);
            }
        }
        SuggestionTimer.Elapsed += OnUserFinishTyping;
        await base.OnInitializedAsync();
    }
    protected override void OnParametersSet()
    {
        if (GlobalState.Value?.Settings?.FavoritesServiceBaseUrl != null)
        {
            // Both re-renders run only once the favorites service base URL is present in the
            // global settings.
            StateHasChanged();
            StateHasChanged();
        }
        base.OnParametersSet();
    }
    private void ChangeCurrentSearchTerm(string currentSearchTerm)
    {
        CurrentSearchTerm = currentSearchTerm;
    }
    private void CloseSuggestionUI()
    {
        ShowSuggestions = false;
    }
    private List<RangePreset> DateRanges()
    {
        var timeFrame7 = TimeFramePickerUtils.GetLast7Days();
        var timeFrame30 = TimeFramePickerUtils.GetLast30Days();
        var timeFrame365 = TimeFramePickerUtils.GetLast365Days();
        // Preset ids are 0, 1 and 3; they become the keys of _liveDataMappingPerTimeRange, so they
        // must stay unique or Add will throw.
        return new List<RangePreset>
        {
            new(0, Localizer["TimeFramePicker_Preselection_Last_7Days"],timeFrame7.startDate,timeFrame7.endDate),
            new(1, Localizer["TimeFramePicker_Preselection_Last_30Days"],timeFrame30.startDate,timeFrame30.endDate),
            new(3, Localizer["TimeFramePicker_Preselection_Last_365Days"],timeFrame365.startDate,timeFrame365.endDate),
        };
    }
    private void ExecuteNewSearch()
    {
        ShowSuggestions = false;
        // Navigation happens first, then the parameters are stored and the search is dispatched
        // with the same object.
        NavigationService.NavigateToSearch();
        var parametersToExecute = new SearchParameters()
        {
            SearchTerm = CurrentSearchTerm
        };
        // The reset control stays disabled only for an exactly empty term; whitespace still
        // enables it.
        ResetSearchDisabled = parametersToExecute.SearchTerm == string.Empty;
        Dispatcher.Dispatch(new SetSearchParametersAction(parametersToExecute));
        Dispatcher.Dispatch(new SearchElementsAction(parametersToExecute));
    }
    private async Task ExecuteSuggestion(string SearchTerm)
    {
        LoadingSuggestions = true;
        CurrentSuggestedResult = null;
        ResetSearchDisabled = SearchTerm == string.Empty;

        var currentSearchTerm = SearchTerm;
        // Blank input and a lone "*" produce no request; both suggestion lists are emptied
        // instead.
        if (string.IsNullOrWhiteSpace(currentSearchTerm) || currentSearchTerm == "*")
        {
            SuggestedResults.Clear();
            AutocompleteValues.Clear();
            LoadingSuggestions = false;
            return;
        }

        // Suggestions use a page of seven, no facets or scope filters, and search people,
        // descriptions and content for current versions only.
        var suggestOptions = SearchUtils.CreateEvvitorSearchOptions(
            storageId: GlobalState.Value.UserInfo.CurrentStorage.Id,
            companyId: GlobalState.Value.CurrentCompany.Id,
            lcid: GlobalState.Value.CurrentCulture.LCID,
            pageSize: 7,
            pageIndex: 1,
            sortBy: SortBy.Default,
            enableFacets: false,
            facetId: null,
            facets: GlobalState.Value.Facets.ToList(),
            useScopeFilters: false,
            scopeFilters: null,
            validFromLower: null,
            validFromUpper: null,
            typeOfInformationFilters: null,
            organizations: null,
            responsibles: null,
            authors: null,
            selectedStates: null,
            searchTerm: currentSearchTerm,
            searchForPeople: true,
            searchInDescriptions: true,
            searchInContent: true,
            useNameMatching: false,
            isCurrentVersion: true,
            areaType: AreaType.RelatedToParentElement);

        var autocompleteOptions = new EvvitorAutocompleteOptions(GlobalState.Value.CurrentCompany.Id, GlobalState.Value.UserInfo.CurrentStorage.Id, GlobalState.Value.CurrentCulture.LCID, currentSearchTerm);

        // The two requests run one after the other, so the suggestion delay is the sum of both
        // round trips.
        var searchResponse = await SearchApi.GetSearchResultAsync(suggestOptions);
        var autocompleteResponse = await SearchApi.GetAutocompleteResultAsync(autocompleteOptions);

        if (!searchResponse.IsSuccessStatusCode)
        {
            SuggestedResults.Clear();
            LoadingSuggestions = false;
            Serilog.Log.Error(searchResponse.Error, "Error when retrieving searched elements with query model: {Query}", currentSearchTerm);
        }

        if (!autocompleteResponse.IsSuccessStatusCode)
        {
            AutocompleteValues.Clear();
            LoadingSuggestions = false;
            Serilog.Log.Error(autocompleteResponse.Error, "Error when retrieving autocomplete values with query model: {Query}", currentSearchTerm);
        }

        // If either request failed, the lists from the successful one are left as they were before
        // this call rather than being filled.
        if (!autocompleteResponse.IsSuccessStatusCode || !searchResponse.IsSuccessStatusCode)
        {
            LoadingSuggestions = false;
            return;
        }

        // Drops stale responses: if the user kept typing while the requests ran, CurrentSearchTerm
        // no longer matches the text that was sent.
        if (suggestOptions.SearchText != CurrentSearchTerm)
        {
            LoadingSuggestions = false;
            return;
        }

        SuggestedResults.Clear();
        AutocompleteValues.Clear();

        SuggestionsFullCount = searchResponse.Content.TotalCount;
        // Each item's Index is its position in this list, which GotoNextResult and
        // GotoPreviousResult rely on to step through it.
        SuggestedResults.AddRange(searchResponse.Content.Values.Select((x, i) => new ElementItem(i, x.ToUiElement())));
        AutocompleteValues.AddRange(autocompleteResponse.Content.Values);

        LoadingSuggestions = false;
        StateHasChanged();
    }
    private string GetLayoutDisplayName(LayoutType layoutType)
    {
        const string prefix = "FullScreenHeader_View_";
        // Builds a resource key from name and orientation, for example "swimlane-apps" with
        // orientation "Horizontal" gives "FullScreenHeader_View_AppHorizontal", while "flow" and
        // unknown names both give "FullScreenHeader_View_Horizontal".
        var relationship = layoutType.Name switch
        {
            "flow" => string.Empty,
            "swimlane-roles" => "Role",
            "swimlane-apps" => "App",
            _ => string.Empty
        };
        var key = prefix + relationship + layoutType.Orientation;
        return Localizer[key];
    }
    private void GotoNextResult()
    {
        if (SuggestedResults == null || SuggestedResults.Count == 0)
            return;

        // With nothing highlighted, the first suggestion becomes current.
        if (CurrentSuggestedResult == null)
        {
            CurrentSuggestedResult = SuggestedResults[0];
        }
        else
        {
            var index = CurrentSuggestedResult.Index + 1;
            // Wraps around: with three suggestions and index 2 current, index 3 is past the end,
            // so it goes back to 0.
            if (index > SuggestedResults.Count - 1)
            {
                index = 0;
            }
            CurrentSuggestedResult = SuggestedResults[index];
        }
        StateHasChanged();
    }
    private void GotoPreviousResult()
    {
        if (SuggestedResults == null || SuggestedResults.Count == 0)
            return;

        if (CurrentSuggestedResult == null)
        {
            CurrentSuggestedResult = SuggestedResults[0];
        }
        else
        {
            var index = CurrentSuggestedResult.Index - 1;
            // Wraps backwards: stepping up from index 0 with three suggestions selects index 2.
            if (index < 0)
            {
                index = SuggestedResults.Count - 1;
            }
            CurrentSuggestedResult = SuggestedResults[index];
        }
        StateHasChanged();
    }
    private async Task NavigateToElement(INavigationElement element)
    {
        ShowSuggestions = false;
        await NavigationService.NavigateToElement(element);
    }
    private async Task OnSearchBoxKeyUp(KeyboardEventArgs e)
    {
        // Caret movement neither restarts the debounce timer nor changes the suggestion UI.
        if (e.Code == "ArrowLeft" || e.Code == "ArrowRight")
            return;
        SuggestionTimer.Stop();
        if (e.Code == "Escape")
        {
            ShowSuggestions = false;
            return;
        }
        // Both the main and numpad Enter keys confirm; the debounce was already stopped above, so
        // no pending suggestion fetch fires afterwards.
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            ShowSuggestions = false;
            await _startSearchButton.FocusAsync();
            if (CurrentSuggestedResult == null)
            {
                ExecuteNewSearch();
            }
            else
            {
                await NavigateToElement(CurrentSuggestedResult.Element);
            }
            return;
        }
        // Any remaining key, including the arrow keys, opens the suggestion panel.
        ShowSuggestions = true;
        if (e.Code == "ArrowDown")
        {
            GotoNextResult();
            return;
        }
        if (e.Code == "ArrowUp")
        {
            GotoPreviousResult();
            return;
        }
        // A real edit clears the old results and shows the loading state at once, so outdated
        // suggestions never appear while the debounce runs.
        SuggestedResults.Clear();
        AutocompleteValues.Clear();
        SuggestionsFullCount = 0;
        CurrentSuggestedResult = null;
        LoadingSuggestions = true;
        SuggestionTimer.Start();
        StateHasChanged();
    }
    private void OnUserFinishTyping(Object source, ElapsedEventArgs e)
    {
        // Elapsed is raised on a thread-pool thread, so the fetch and re-render are moved onto the
        // component's dispatcher.
        InvokeAsync(async () =>
        {
            await ExecuteSuggestion(CurrentSearchTerm);
            StateHasChanged();
        });
    }
    private void OpenActionModal(UiElement element)
    {
        // A null element still opens the modal; only the element update is skipped.
        if (element != null)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(element));
        }
        Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
    }
    private async Task OpenDetailModal()
    {
        await OnOpenDetailModal.InvokeAsync(ElementId);
    }
    private void OpenPersonalSettingsWidget()
    {
        Dispatcher.Dispatch(new SetScopeFilterVisibilityAction(true));
    }
    private void OpenSubscriptionModal(UiElement element)
    {
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
        {
            ContainerId = element.ContainerId.ToString(),
            Name = element.Name,
            Type = element.Type,
            ConsolidatedTypeName = element.ConsolidatedTypeName
        }));
        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
    }
    private void OpenSuggestionsUi()
    {
        ShowSuggestions = true;
    }
    private async Task ResetSuggestion()
    {
        SuggestionsFullCount = 0;
        CurrentSearchTerm = string.Empty;
        // With an empty term, ExecuteSuggestion takes its early return, which clears both lists
        // and ends the loading state.
        await ExecuteSuggestion(CurrentSearchTerm);
    }
    private void SetCurrentSuggestedResult(ElementItem result)
    {
        CurrentSuggestedResult = result;
    }
    private void ShowLiveData(bool enabled)
    {
        // The first action sets the visibility flag and the second asks for loading, flagged as
        // loading only when enabling; the local field is set immediately so the button follows the
        // click without waiting for SetLiveDataCountAction.
        Dispatcher.Dispatch(new SetLiveDataInfoAction(LiveDataInfo.Value with { ShowLiveData = enabled }));
        Dispatcher.Dispatch(new LoadLiveDataAction(LiveDataInfo.Value with { IsLiveDataLoading = enabled }));
        _liveDataButtonEnabled = enabled;
    }
    private async Task SwitchGraphic(Guid elementId, string layoutType)
    {
        // The parent is notified and awaited before navigation to the new layout starts.
        await OnLayoutChanged.InvokeAsync(layoutType);
        NavigationService.NavigateToGraphic(elementId, layoutType: layoutType);
    }
    private async Task ToggleDetailsModal()
    {
        // The parent owns the open state; this only sends back the negation of the current
        // DetailsModalToggle parameter.
        await OnDetailsModalToggle.InvokeAsync(!DetailsModalToggle);
    }
}
