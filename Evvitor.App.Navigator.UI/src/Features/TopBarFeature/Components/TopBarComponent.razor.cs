/*
 * Renders the application's fixed top bar: the storage logo, mobile and desktop navigation links,
 * a facet picker, a search box with live suggestions, and the right-hand button and user menus.
 * Each key typed in the box restarts a 300 ms timer. When the timer fires, ExecuteSuggestion
 * queries the search and autocomplete APIs with the current term and facets and fills the lists
 * handed to SearchSuggestionsComponent. Enter, the search button or a chosen suggestion then
 * either dispatches Fluxor search actions or navigates to an element. Subscriptions made in
 * OnInitializedAsync keep the term and storage name in step with the store, and Dispose removes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Resources;
using System.Timers;
using System.Linq;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using Blazored.LocalStorage;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.Service.Profile.Client.ProfileClient;
using IProfileClient = Evvitor.Service.Profile.Client.ProfileClient.IProfileClient;
using Evvitor.Service.Profile.Models.StorageName;
using Serilog;

namespace Evvitor.App.Navigator.UI.Features.TopBarFeature.Components;

/// <summary>
/// Only rendered for authorized users. The base FluxorComponent rerenders when injected IState
/// values such as GlobalState and SearchState change, so derived properties below are re-read on
/// each render.
/// </summary>
[Authorize]
public class TopBarComponent : FluxorComponent
{
    [Inject] private IDateService DateService { get; set; } = null!;

    [Inject] private INavigationService NavigationService { get; set; } = null!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Filled in place by ExecuteSuggestion and passed by reference to SearchSuggestionsComponent,
    /// so clearing or refilling it changes what the child shows on the next render.
    /// </summary>
    private readonly List<EvvitorAutocompleteValue> AutocompleteValues = [];

    /// <summary>
    /// Captured during render so facet handlers can close the picker after a choice; it stays null
    /// until the first render completes.
    /// </summary>
    private Dropdown? _facetsDropdown;

    private string CurrentSearchTerm { get; set; } = string.Empty;

    /// <summary>
    /// Suggestion highlighted with the arrow keys or set by the child component. Null means nothing
    /// is highlighted, and Enter then runs a full search instead of navigating.
    /// </summary>
    public ElementItem? CurrentSuggestedResult { get; set; }

    /// <summary>
    /// Set only through the SetCurrentStorageNameAction subscription and passed to StorageLogo for
    /// display.
    /// </summary>
    private string CurrentStorageName { get; set; } = string.Empty;

    /// <summary>
    /// Guards Dispose so the action subscriptions are removed only once, even if Dispose is called
    /// repeatedly.
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    /// True from the moment a key starts the timer until ExecuteSuggestion finishes or bails out,
    /// so the child can show a loading state.
    /// </summary>
    public bool LoadingSuggestions { get; set; }

    [Inject] private Fluxor.IActionSubscriber ActionSubscriber { get; init; } = null!;

    private string? CurrentCompanyId => GlobalState.Value.CurrentCompany?.Id;

    private string? CurrentStorageId => GlobalState.Value.UserInfo?.CurrentStorage?.Id;

    /// <summary>
    /// Shows the localized "All" text when no facet is selected; otherwise joins the selected
    /// names, e.g. two selected facets named Documents and People give "Documents, People".
    /// </summary>
    private string? FacetSelectorText =>
        IsSelectionEmpty ? SharedResources.TopBar_All : string.Join(", ", SelectedFacets.Select(facet => facet.Name));

    [Inject] private IFavoriteService FavoriteService { get; init; } = null!;

    [Inject] private IFeatureService FeatureService { get; init; } = null!;

    [Inject] private Fluxor.IState<Features.GlobalFeature.Store.GlobalState> GlobalState { get; init; } = null!;

    private bool IsMobileViewOpen { get; set; }

    /// <summary>
    /// True when no facet in the global state is marked selected. It drives both the "All" radio
    /// and the selector text.
    /// </summary>
    private bool IsSelectionEmpty => !GlobalState.Value.Facets.Any(facet => facet.IsSelected);

    [Inject] private ILocalStorageService LocalStorageService { get; init; } = null!;

    [Inject] private IProfileClient ProfileClient { get; init; } = null!;

    /// <summary>
    /// Counts the current scope filters on every read; the count is passed to
    /// TopBarButtonComponent.
    /// </summary>
    private int ScopeFilterCount => GlobalState.Value.CurrentScopeFilters.Count();

    [Inject] private ISearchApi SearchApi { get; init; } = null!;

    [Inject] private Fluxor.IState<Features.SearchResultFeature.Store.SearchResultState> SearchState { get; init; } = null!;

    /// <summary>
    /// Rebuilt from the store on every read, so the render loop sees the selection as it is at that
    /// moment. Membership tests rely on AggregatedFacetInfo equality.
    /// </summary>
    private HashSet<AggregatedFacetInfo> SelectedFacets =>
        GlobalState.Value.Facets.Where(facet => facet.IsSelected).ToHashSet();

    /// <summary>
    /// Each ElementItem carries its own position in this list, which the arrow-key navigation uses
    /// as the index for the next or previous move.
    /// </summary>
    private readonly List<ElementItem> SuggestedResults = [];
    private bool ShowSuggestions { get; set; }

    /// <summary>
    /// Total hit count reported by the last successful suggestion search. It is reset to 0 whenever
    /// a new term starts loading.
    /// </summary>
    private long? SuggestionsFullCount { get; set; } = 0;

    /// <summary>
    /// Captured from the rendered StorageLogo so the SetLogoUrlAction subscription can ask it to
    /// reload its logo.
    /// </summary>
    private StorageLogo? StorageLogoRef { get; set; }

    /// <summary>
    /// One-shot debounce timer: AutoReset is false, so it fires at most once per Start, 300 ms
    /// after the last key that started it.
    /// </summary>
    private System.Timers.Timer? SuggestionTimer { get; set; }

    /// <summary>
    /// Starts true, which hides the reset (×) button until a search or suggestion runs with a
    /// non-empty term.
    /// </summary>
    private bool ResetSearchDisabled { get; set; } = true;

    /// <summary>
    /// Reference to the search button. Enter moves focus here before acting, which takes focus off
    /// the text box.
    /// </summary>
    private ElementReference _startSearchButton;

    /// <summary>
    /// Removing every action subscription for this instance stops store actions from reaching a
    /// disposed component. Only the managed path (disposing == true) does this; the base disposal
    /// runs on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                ActionSubscriber.UnsubscribeFromAllActions(this);
            }

            _isDisposed = true;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Seeds the box from the term already in the search state, then wires store actions to local
    /// state. The suggestion timer is created here, so OnSearchBoxKeyUp and OnUserFinishTyping rely
    /// on initialization having run.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        CurrentSearchTerm = SearchState.Value.SearchParameters.SearchTerm;

        // Keeps the box text in sync when any code dispatches new search parameters, including
        // ExecuteNewSearch in this component.
        ActionSubscriber.SubscribeToAction<SetSearchParametersAction>(this, action =>
        {
            this.CurrentSearchTerm = action.SearchParameters.SearchTerm;
            StateHasChanged();
        });

        // A storage change triggers a profile lookup. GetStorageName then dispatches
        // SetCurrentStorageNameAction, which the next subscription turns into CurrentStorageName.
        ActionSubscriber.SubscribeToAction<SetCurrentStorageAction>(this, async action =>
        {
            await GetStorageName(action.Storage.Name);
        });

        ActionSubscriber.SubscribeToAction<SetCurrentStorageNameAction>(this, action =>
        {
            CurrentStorageName = action.Name;
            StateHasChanged();
        });

        ActionSubscriber.SubscribeToAction<SetLogoUrlAction>(this, async action =>
        {
            await StorageLogoRef.SetLogoUrl();
        });

        // 300 ms debounce, e.g. keys at 0, 100 and 250 ms each stop and restart the timer, so the
        // suggestion fetch fires once at about 550 ms.
        SuggestionTimer = new System.Timers.Timer
        {
            AutoReset = false,
            Interval = 300,
            Enabled = false
        };

        // Elapsed is raised on a thread-pool thread, so the handler has to marshal back onto the
        // renderer with InvokeAsync.
        SuggestionTimer.Elapsed += OnUserFinishTyping;

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Invoked by SearchSuggestionsComponent so the child can replace the term this component
    /// searches with.
    /// </summary>
    private void ChangeCurrentSearchTerm(string currentSearchTerm)
    {
        CurrentSearchTerm = currentSearchTerm;
    }

    private void CloseSuggestionUI()
    {
        ShowSuggestions = false;
    }

    /// <summary>
    /// Starts a full search: it closes the suggestions, moves to the search page and builds
    /// parameters from the typed term while keeping the sort field and order already in the store.
    /// </summary>
    private void ExecuteNewSearch()
    {
        ShowSuggestions = false;
        NavigationService.NavigateToSearch();

        var searchParameters = new SearchParameters
        {
            SearchTerm = CurrentSearchTerm,
            SortBy = SearchState.Value.SearchParameters.SortBy,
            SortOrder = SearchState.Value.SearchParameters.SortOrder
        };

        // An empty term hides the reset button; any other term shows it.
        ResetSearchDisabled = searchParameters.SearchTerm == string.Empty;
        // Parameters are stored first and the search is requested second. The
        // SetSearchParametersAction subscription also writes the term back into the box.
        Dispatcher.Dispatch(new SetSearchParametersAction(searchParameters));
        Dispatcher.Dispatch(new SearchElementsAction(searchParameters));
    }

    /// <summary>
    /// Fetches suggestions for a term. Blank input or a lone "*" only clears both lists. Otherwise
    /// it builds search options from the current storage, company, culture and facets, with scope
    /// filters off, plus autocomplete options. Both requests are awaited in turn and the lists are
    /// refilled from whichever succeeded. The null-forgiving accesses assume user info, storage and
    /// company are already in the global state.
    /// </summary>
    private async Task ExecuteSuggestion(string SearchTerm)
    {
        LoadingSuggestions = true;
        CurrentSuggestedResult = null;

        ResetSearchDisabled = SearchTerm == string.Empty;
        var currentSearchTerm = SearchTerm;
        // For "", "   " or "*" both lists are emptied and loading ends without any API call. This
        // is the path ResetSuggestion relies on.
        if (string.IsNullOrWhiteSpace(currentSearchTerm) || currentSearchTerm == "*")
        {
            SuggestedResults.Clear();
            AutocompleteValues.Clear();
            LoadingSuggestions = false;
            return;
        }

        var suggestOptions = SearchUtils.CreateEvvitorSearchOptions(
            GlobalState.Value.UserInfo!.CurrentStorage!.Id,
            GlobalState.Value.CurrentCompany!.Id,
            GlobalState.Value.CurrentCulture.LCID,
            7,
            1,
            facets: GlobalState.Value.Facets.ToList(),
            useScopeFilters: false,
            searchTerm: currentSearchTerm,
            searchForPeople: true,
            searchInDescriptions: true,
            searchInContent: true
        );

        var autocompleteOptions = new EvvitorAutocompleteOptions(
            GlobalState.Value.CurrentCompany!.Id,
            GlobalState.Value.UserInfo!.CurrentStorage!.Id,
            GlobalState.Value.CurrentCulture.LCID,
            currentSearchTerm
        );

        var searchResponse = await SearchApi.GetSearchResultAsync(suggestOptions);
        var autocompleteResponse = await SearchApi.GetAutocompleteResultAsync(autocompleteOptions);

        // Each failed call clears only its own list and is logged with the term. The other
        // response may still be used below.
        if (!searchResponse.IsSuccessStatusCode)
        {
            SuggestedResults.Clear();
            LoadingSuggestions = false;
            Log.Error(searchResponse.Error, "Error when retrieving searched elements with query model: {Query}", currentSearchTerm);
        }

        if (!autocompleteResponse.IsSuccessStatusCode)
        {
            AutocompleteValues.Clear();
            LoadingSuggestions = false;
            Log.Error(autocompleteResponse.Error, "Error when retrieving autocomplete values with query model: {Query}", currentSearchTerm);
        }

        // Nothing to show when both calls failed, so it returns before the stale check and the
        // refill.
        if (!autocompleteResponse.IsSuccessStatusCode && !searchResponse.IsSuccessStatusCode)
        {
            LoadingSuggestions = false;
            return;
        }

        // If the user kept typing while the requests were awaited, the text in the options no
        // longer matches the box. The older results are dropped so they cannot overwrite newer
        // ones.
        if (suggestOptions.SearchText != CurrentSearchTerm)
        {
            //Suggested query is deprecated, return w/o updating in the UI 
            LoadingSuggestions = false;
            return;
        }

        // Both lists are cleared even when only one call succeeded, so a failed side shows empty
        // rather than stale entries.
        SuggestedResults.Clear();
        AutocompleteValues.Clear();
        if (searchResponse.IsSuccessStatusCode)
        {
            // The full count is updated only when the search call succeeds; the list holds just
            // the returned page.
            SuggestionsFullCount = searchResponse.Content!.TotalCount;
            // The index i assigned here equals the item's list position. GotoNextResult and
            // GotoPreviousResult depend on that to step and wrap.
            SuggestedResults.AddRange(searchResponse.Content!.Values.Select((x, i) =>
                new ElementItem(i, x.ToUiElement())));
        }

        if (autocompleteResponse.IsSuccessStatusCode)
        {
            AutocompleteValues.AddRange(autocompleteResponse.Content!.Values);
        }

        LoadingSuggestions = false;
        StateHasChanged();
    }

    /// <summary>
    /// Each facet radio has its facet name as its value, so the handler acts only when the changed
    /// value names this facet. It closes the picker, selects the facet in the store, reopens the
    /// suggestions and reruns them with the current term under the new facet.
    /// </summary>
    private async Task FacetSelectionChangedHandler(ChangeEventArgs e, AggregatedFacetInfo facet)
    {
        if (e.Value is string value && value == facet.Name)
        {
            _facetsDropdown?.HideDropdown();
            Dispatcher.Dispatch(new SelectFacetAction(facet));
            ShowSuggestions = true;
            await ExecuteSuggestion(CurrentSearchTerm);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Asks the profile service for a custom storage name, using the ids from the global state;
    /// CurrentStorageId must parse as a Guid. A returned non-null name replaces the name from the
    /// action and re-dispatches the current user info. Otherwise the action's name is used as a
    /// fallback.
    /// </summary>
    private async Task GetStorageName(string defaultName)
    {
        var result = await ProfileClient.GetStorageNameAsync(
            Guid.Parse(CurrentStorageId!),
            CurrentCompanyId!);

        if (result.Success)
        {
            if (result.Content?.StorageName != null)
            {
                defaultName = result.Content.StorageName;
                Dispatcher.Dispatch(new SetUserInfoAction(GlobalState.Value.UserInfo!));
            }
        }

        // Dispatched on both branches, so CurrentStorageName is always set through the
        // subscription, even when the lookup fails.
        Dispatcher.Dispatch(new SetCurrentStorageNameAction(defaultName));

        // Called after awaits from an action callback, so the rerender is routed through
        // InvokeAsync onto the renderer.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Moves the highlight down with wrap-around. With 5 results and index 4 highlighted, 4 + 1 = 5
    /// exceeds 4, so the highlight wraps to index 0. With nothing highlighted yet, the first result
    /// is taken.
    /// </summary>
    private void GotoNextResult()
    {
        if (SuggestedResults == null || SuggestedResults.Count == 0)
        {
            return;
        }

        if (CurrentSuggestedResult == null)
        {
            CurrentSuggestedResult = SuggestedResults[0];
        }
        else
        {
            var index = CurrentSuggestedResult.Index + 1;
            if (index > SuggestedResults.Count - 1)
            {
                index = 0;
            }

            CurrentSuggestedResult = SuggestedResults[index];
        }

        StateHasChanged();
    }

    /// <summary>
    /// Moves the highlight up with wrap-around. From index 0, -1 wraps to Count - 1, e.g. index 4
    /// of 5. With nothing highlighted, the first result is taken, as in GotoNextResult.
    /// </summary>
    private void GotoPreviousResult()
    {
        if (SuggestedResults == null || SuggestedResults.Count == 0)
        {
            return;
        }

        if (CurrentSuggestedResult == null)
        {
            CurrentSuggestedResult = SuggestedResults[0];
        }
        else
        {
            var index = CurrentSuggestedResult.Index - 1;
            if (index < 0)
            {
                index = SuggestedResults.Count - 1;
            }

            CurrentSuggestedResult = SuggestedResults[index];
        }

        StateHasChanged();
    }

    /// <summary>
    /// Closes the suggestions before navigating, so the panel does not stay open over the target
    /// page.
    /// </summary>
    private async Task NavigateToElement(INavigationElement element)
    {
        ShowSuggestions = false;
        await NavigationService.NavigateToElement(element);
    }

    /// <summary>
    /// Keyboard handling for the search box, also passed to the suggestions component. Left and
    /// right arrows only move the caret and leave any pending fetch running. Every other key first
    /// stops the timer, so a pending fetch is cancelled.
    /// </summary>
    private async Task OnSearchBoxKeyUp(KeyboardEventArgs e)
    {
        if (e.Code is "ArrowLeft" or "ArrowRight")
        {
            return;
        }

        SuggestionTimer!.Stop();

        if (e.Code is "Escape")
        {
            ShowSuggestions = false;
            return;
        }

        // Enter takes focus off the box, then opens the highlighted suggestion if there is one, or
        // runs a full search with the typed term.
        if (e.Code is "Enter" or "NumpadEnter")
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

        // Any key past this point reopens the suggestions, including arrows pressed after Escape.
        ShowSuggestions = true;

        if (e.Code is "ArrowDown")
        {
            GotoNextResult();
            return;
        }

        if (e.Code is "ArrowUp")
        {
            GotoPreviousResult();
            return;
        }

        // A text-changing key clears the old results and the highlight, shows loading, and
        // restarts the 300 ms debounce; CurrentSearchTerm is already current through the input
        // binding.
        SuggestedResults.Clear();
        AutocompleteValues.Clear();
        SuggestionsFullCount = 0;
        CurrentSuggestedResult = null;
        LoadingSuggestions = true;
        SuggestionTimer!.Start();

        StateHasChanged();
    }

    /// <summary>
    /// Runs when the debounce expires and reads CurrentSearchTerm at that moment, not the term from
    /// when typing began.
    /// </summary>
    private void OnUserFinishTyping(object? source, ElapsedEventArgs e)
    {
        this.InvokeAsync(async () =>
        {
            await ExecuteSuggestion(CurrentSearchTerm);
            StateHasChanged();
        });
    }

    private void OpenPersonalSettingsWidget()
    {
        Dispatcher.Dispatch(new SetScopeFilterVisibilityAction(true));
    }

    private void OpenSuggestionsUi()
    {
        ShowSuggestions = true;
    }

    /// <summary>
    /// Clears the term and the suggestions (the empty-term branch of ExecuteSuggestion), then runs
    /// an empty full search, which hides the reset button again.
    /// </summary>
    private async Task ResetSearch()
    {
        await ResetSuggestion();
        CurrentSearchTerm = string.Empty;
        ExecuteNewSearch();
    }

    /// <summary>
    /// Handler for the "All" radio: closes the picker, dispatches a facet selection of null, then
    /// refreshes the suggestions for the current term.
    /// </summary>
    private async Task ResetSelectedFacet()
    {
        _facetsDropdown?.HideDropdown();
        Dispatcher.Dispatch(new SelectFacetAction(null));
        ShowSuggestions = true;
        await ExecuteSuggestion(CurrentSearchTerm);
        StateHasChanged();
    }

    /// <summary>
    /// Empties the term before fetching, so ExecuteSuggestion takes its early branch and clears
    /// both lists without an API call.
    /// </summary>
    private async Task ResetSuggestion()
    {
        SuggestionsFullCount = 0;
        CurrentSearchTerm = string.Empty;
        await ExecuteSuggestion(CurrentSearchTerm);
    }

    private void SetCurrentSuggestedResult(ElementItem result)
    {
        CurrentSuggestedResult = result;
    }

    /// <summary>
    /// Builds the markup by hand. Sequence numbers are fixed per call site so Blazor's diff can
    /// match frames between renders. Conditional and looped blocks reuse the same numbers on every
    /// pass.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        const string mobileLinkClass = "btn px-4 rounded-none flex justify-between hover:bg-trueGray-100";
        const string desktopLinkClass = "btn px-2 lg:px-4 font-medium";
        const string facetOptionClass = "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors flex items-start";
        const string radioClass = "cursor-pointer focus:ring-blue-300 h-4 w-4 text-blue-600 bg-trueGray-300 border-0 rounded-full";
        const string iconButtonClass = "w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-inset focus:ring-trueGray-300";

        // Relative base path for the nav links, e.g. company "c1" and storage "s1" give "c1/s1"; a
        // null id concatenates as an empty segment.
        string StorageUrl() => GlobalState.Value.CurrentCompany?.Id + "/" + GlobalState.Value.UserInfo?.CurrentStorage?.Id;

        // Emits a NavLink with a span label. Each call reuses sequence numbers 0–7, so repeated
        // links differ only by order within their parent.
        void AddNavLink(RenderTreeBuilder nav, string href, string cssClass, Action onClick, NavLinkMatch match, string label)
        {
            nav.OpenComponent<NavLink>(0);
            nav.AddComponentParameter(1, "href", href);
            nav.AddComponentParameter(2, "class", cssClass);
            nav.AddComponentParameter(3, "onclick", onClick);
            nav.AddComponentParameter(4, "Match", match);
            nav.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(6, "span");
                content.AddContent(7, label);
                content.CloseElement();
            }));
            nav.CloseComponent();
        }

        builder.OpenElement(10, "header");
        builder.AddAttribute(11, "class", "fixed w-full z-60 bg-white py-1 lg:py-0.5 border-b border-trueGray-200 2xl:py-0");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex justify-between md:justify-start items-center space-x-2");

        builder.OpenComponent<StorageLogo>(14);
        builder.AddComponentParameter(15, "CompanyId", CurrentCompanyId);
        builder.AddComponentParameter(16, "StorageName", CurrentStorageName);
        builder.AddComponentParameter(17, "StorageId", CurrentStorageId);
        builder.AddComponentParameter(18, "DisplayStorageName", true);
        builder.AddComponentReferenceCapture(19, logo => StorageLogoRef = (StorageLogo)logo);
        builder.CloseComponent();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "header-nav flex-1 flex items-center justify-between space-x-4");

        // Mobile menu: a dropdown shown only below the lg breakpoint, with the same links as the
        // desktop nav stacked vertically.
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "lg:hidden");
        builder.OpenComponent<Dropdown>(24);
        builder.AddComponentParameter(25, "HideOnClick", true);
        builder.AddComponentParameter(26, "Placement", TooltipPlacement.BottomStart);
        builder.AddComponentParameter(27, "FullWidth", true);
        builder.AddComponentParameter(28, "WrapperClasses", "shadow-none bg-transparent");
        builder.AddComponentParameter(29, "InnerClasses", "mx-4 shadow-2xl border border-trueGray-200 bg-white rounded-lg");
        builder.AddComponentParameter(30, "Offset", new double[] { 0, 15 });
        builder.AddComponentParameter(31, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(32, "button");
            toggle.AddAttribute(33, "type", "button");
            toggle.AddAttribute(34, "class", "lg:hidden inline-flex items-center justify-center p-1.5 rounded text-trueGray-400 hover:bg-trueGray-200 transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-400");
            toggle.AddAttribute(35, "aria-controls", "slideover");
            toggle.AddAttribute(36, "aria-expanded", "false");
            toggle.OpenElement(37, "span");
            toggle.AddAttribute(38, "class", "sr-only");
            toggle.AddContent(39, Localizer["TopBar_OpenMainMenu_SR"]);
            toggle.CloseElement();
            toggle.AddMarkupContent(40, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5\" viewBox=\"0 0 20 20\" fill=\"currentColor\"><path fill-rule=\"evenodd\" d=\"M3 5a1 1 0 011-1h12a1 1 0 110 2H4a1 1 0 01-1-1zM3 10a1 1 0 011-1h12a1 1 0 110 2H4a1 1 0 01-1-1zM3 15a1 1 0 011-1h6a1 1 0 110 2H4a1 1 0 01-1-1z\" clip-rule=\"evenodd\"></path></svg>");
            toggle.CloseElement();
        }));
        builder.AddComponentParameter(41, "Content", (RenderFragment)(menu =>
        {
            menu.OpenElement(42, "nav");
            menu.AddAttribute(43, "class", "flex flex-col");
            // In the mobile menu, Home sets IsMobileViewOpen to false, while Search and Cockpit
            // set it to true.
            AddNavLink(menu, StorageUrl(), mobileLinkClass, () =>
            {
                IsMobileViewOpen = false;
                NavigationService.NavigateToHome();
            }, NavLinkMatch.All, "Home");
            AddNavLink(menu, StorageUrl() + "/search", mobileLinkClass, () =>
            {
                IsMobileViewOpen = true;
                NavigationService.NavigateToSearch();
            }, NavLinkMatch.Prefix, Localizer["Search"]);
            // The Cockpit link appears only when the "navigator-enableinsights" feature is on; the
            // desktop nav checks the same flag.
            if (FeatureService.IsActivated("navigator-enableinsights"))
            {
                AddNavLink(menu, StorageUrl() + "/insight", mobileLinkClass, () =>
                {
                    IsMobileViewOpen = true;
                    NavigationService.NavigateToInsight();
                }, NavLinkMatch.Prefix, Localizer["Cockpit"]);
            }
            menu.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Desktop nav, hidden below lg. Its handlers only navigate and leave IsMobileViewOpen
        // unchanged.
        builder.OpenElement(44, "nav");
        builder.AddAttribute(45, "class", "hidden lg:flex lg:space-x-1");
        AddNavLink(builder, StorageUrl(), desktopLinkClass, () => NavigationService.NavigateToHome(), NavLinkMatch.All, "Home");
        AddNavLink(builder, StorageUrl() + "/search", desktopLinkClass, () => NavigationService.NavigateToSearch(), NavLinkMatch.Prefix, Localizer["Search"]);
        if (FeatureService.IsActivated("navigator-enableinsights"))
        {
            AddNavLink(builder, StorageUrl() + "/insight", desktopLinkClass, () => NavigationService.NavigateToInsight(), NavLinkMatch.Prefix, Localizer["Cockpit"]);
        }
        builder.CloseElement();

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "header-search flex relative max-w-lg bg-trueGray-200 rounded p-1 flex-1 items-center");

        // Facet picker. The toggle shows FacetSelectorText, and the content is an "All" radio plus
        // one radio per facet, all sharing the group name "facet".
        builder.OpenComponent<Dropdown>(48);
        builder.AddComponentParameter(49, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(50, "button");
            toggle.AddAttribute(51, "type", "button");
            toggle.AddAttribute(52, "class", "bg-white px-2 py-1 inline-flex items-center rounded-sm space-x-2 text-sm text-trueGray-500");
            toggle.OpenElement(53, "span");
            toggle.AddAttribute(54, "class", "max-w-[160px] truncate");
            toggle.AddContent(55, FacetSelectorText);
            toggle.CloseElement();
            toggle.AddMarkupContent(56, "<i class=\"fas fa-caret-down\"></i>");
            toggle.CloseElement();
        }));
        builder.AddComponentParameter(57, "Content", (RenderFragment)(options =>
        {
            options.OpenElement(58, "div");
            options.AddAttribute(59, "class", "w-full mt-2 max-w-sm max-h-80 overflow-y-auto overscroll-contain");

            options.OpenElement(60, "div");
            options.AddAttribute(61, "class", facetOptionClass);
            options.OpenElement(62, "div");
            options.AddAttribute(63, "class", "flex items-center h-5");
            options.OpenElement(64, "input");
            options.AddAttribute(65, "id", "option-all");
            options.AddAttribute(66, "type", "radio");
            options.AddAttribute(67, "name", "facet");
            options.AddAttribute(68, "value", "all");
            // "All" is checked exactly when no facet is selected.
            options.AddAttribute(69, "checked", IsSelectionEmpty);
            options.AddAttribute(70, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, _ => ResetSelectedFacet()));
            options.AddAttribute(71, "class", radioClass);
            options.CloseElement();
            options.CloseElement();
            options.AddMarkupContent(72, "<div class=\"ml-4 text-sm border-box w-full\"><label for=\"option-all\" class=\"cursor-pointer block text-trueGray-500\">All</label></div>");
            options.CloseElement();

            foreach (var facet in GlobalState.Value.Facets)
            {
                options.OpenElement(73, "div");
                options.AddAttribute(74, "class", facetOptionClass);
                options.OpenElement(75, "div");
                options.AddAttribute(76, "class", "flex items-center h-5");
                options.OpenElement(77, "input");
                options.AddAttribute(78, "id", "option-" + facet.Name);
                options.AddAttribute(79, "name", "facet");
                options.AddAttribute(80, "type", "radio");
                options.AddAttribute(81, "value", facet.Name);
                options.AddAttribute(82, "checked", SelectedFacets.Contains(facet));
                // A facet's radio is disabled when it is the only selected facet, so that choice
                // cannot be changed back through this radio.
                options.AddAttribute(83, "disabled", SelectedFacets.Count == 1 && SelectedFacets.Contains(facet));
                options.AddAttribute(84, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => FacetSelectionChangedHandler(e, facet)));
                options.AddAttribute(85, "class", radioClass);
                options.CloseElement();
                options.CloseElement();
                options.OpenElement(86, "div");
                options.AddAttribute(87, "class", "ml-2 text-sm border-box w-full");
                options.OpenElement(88, "label");
                options.AddAttribute(89, "for", "option-" + facet.Name);
                options.AddAttribute(90, "class", "cursor-pointer block text-trueGray-500");
                options.AddContent(91, facet.Name);
                options.CloseElement();
                options.CloseElement();
                options.CloseElement();
            }

            options.CloseElement();
        }));
        // Stores the picker instance used by FacetSelectionChangedHandler and ResetSelectedFacet
        // to hide it.
        builder.AddComponentReferenceCapture(92, dropdown => _facetsDropdown = (Dropdown)dropdown);
        builder.CloseComponent();

        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "flex-1 mx-2");
        builder.OpenElement(95, "input");
        builder.AddAttribute(96, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSuggestionsUi));
        builder.AddAttribute(97, "type", "text");
        builder.AddAttribute(98, "class", "w-full flex text-sm flex-1 p-0 border-0 bg-transparent focus:border-0 focus:ring-0 placeholder-trueGray-400");
        builder.AddAttribute(99, "placeholder", Localizer["Search"] + "…");
        builder.AddAttribute(100, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnSearchBoxKeyUp));
        // Value plus an oninput binder form two-way binding: every input event writes
        // CurrentSearchTerm before the keyup handler and the debounce timer read it.
        builder.AddAttribute(101, "value", BindConverter.FormatValue(CurrentSearchTerm));
        builder.AddAttribute(102, "oninput", EventCallback.Factory.CreateBinder(this, value => CurrentSearchTerm = value, CurrentSearchTerm));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        // The suggestions panel is only in the tree while ShowSuggestions is true. It gets the
        // shared lists and state plus callbacks into this component's search, navigation and reset
        // methods.
        if (ShowSuggestions)
        {
            builder.OpenComponent<SearchSuggestionsComponent>(103);
            builder.AddComponentParameter(104, "ShowSearchSuggester", ShowSuggestions);
            builder.AddComponentParameter(105, "SuggestedResults", SuggestedResults);
            builder.AddComponentParameter(106, "SuggestionsFullCount", SuggestionsFullCount);
            builder.AddComponentParameter(107, "AutocompleteValues", AutocompleteValues);
            builder.AddComponentParameter(108, "CurrentSuggestedResult", CurrentSuggestedResult);
            builder.AddComponentParameter(109, "LoadingSuggestions", LoadingSuggestions);
            builder.AddComponentParameter(110, "ResetSearchDisabled", ResetSearchDisabled);
            builder.AddComponentParameter(111, "OnNavigate", EventCallback.Factory.Create<INavigationElement>(this, NavigateToElement));
            builder.AddComponentParameter(112, "InitialSuggestionTerm", CurrentSearchTerm);
            builder.AddComponentParameter(113, "ExecuteSuggestion", EventCallback.Factory.Create<string>(this, ExecuteSuggestion));
            builder.AddComponentParameter(114, "OnSetCurrentSuggestedResult", EventCallback.Factory.Create<ElementItem>(this, SetCurrentSuggestedResult));
            builder.AddComponentParameter(115, "OnChangeCurrentSearchTerm", EventCallback.Factory.Create<string>(this, ChangeCurrentSearchTerm));
            builder.AddComponentParameter(116, "OnSearchBoxKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnSearchBoxKeyUp));
            builder.AddComponentParameter(117, "ExecuteNewSearch", EventCallback.Factory.Create(this, ExecuteNewSearch));
            builder.AddComponentParameter(118, "ResetSuggestion", EventCallback.Factory.Create(this, ResetSuggestion));
            builder.AddComponentParameter(119, "CloseSuggestionUI", EventCallback.Factory.Create(this, CloseSuggestionUI));
            builder.CloseComponent();
        }

        builder.CloseElement();

        builder.OpenElement(120, "div");
        builder.AddAttribute(121, "class", "flex");
        builder.OpenElement(122, "button");
        builder.AddAttribute(123, "type", "button");
        builder.AddAttribute(124, "class", iconButtonClass);
        // The clear button is hidden whenever ResetSearchDisabled is true, e.g. after an empty
        // search or before any term was used.
        builder.AddAttribute(125, "hidden", ResetSearchDisabled);
        builder.AddAttribute(126, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetSearch));
        builder.AddMarkupContent(127, "<i class=\"text-trueGray-400 fas fa-times\"></i>");
        builder.CloseElement();
        builder.OpenElement(128, "button");
        builder.AddAttribute(129, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExecuteNewSearch));
        builder.AddAttribute(130, "type", "button");
        builder.AddAttribute(131, "class", iconButtonClass);
        // Captured so OnSearchBoxKeyUp can move focus here on Enter.
        builder.AddElementReferenceCapture(132, button => _startSearchButton = button);
        builder.AddMarkupContent(133, "<i class=\"text-blue-600 fas fa-search\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(134, "div");
        builder.AddAttribute(135, "class", "header-menu flex items-center justify-end text-trueGray-400 gap-x-1 flex-shrink-0 pr-4");
        builder.OpenComponent<TopBarButtonComponent>(136);
        // The right-hand buttons get their visibility from feature flags, the favorite service
        // URLs and the scope filter count. Personal settings dispatches
        // SetScopeFilterVisibilityAction(true).
        builder.AddComponentParameter(137, "IsSubscriptionServiceEnabled", FeatureService.IsActivated("navigator-enablesubscriptionservice"));
        builder.AddComponentParameter(138, "FavoriteServiceBaseUrl", FavoriteService.GetBaseUrl());
        builder.AddComponentParameter(139, "FavoriteServiceFlyoutUrl", FavoriteService.GetFlyoutUrl());
        builder.AddComponentParameter(140, "IsActionCenterEnabled", FeatureService.IsActivated("enable-actioncenter"));
        builder.AddComponentParameter(141, "IsRequestManagementEnabled", FeatureService.IsActivated("enable-request-management"));
        builder.AddComponentParameter(142, "OnClickPersonalSettings", EventCallback.Factory.Create(this, OpenPersonalSettingsWidget));
        builder.AddComponentParameter(143, "ScopeFilterCount", ScopeFilterCount);
        builder.CloseComponent();
        builder.OpenComponent<UserMenuComponent>(144);
        builder.AddComponentParameter(145, "CompanyName", GlobalState.Value.CurrentCompany?.Name);
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the header-nav div, then the outer flex row, then the header.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
