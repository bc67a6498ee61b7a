/*
 * Renders a search box with a facet dropdown and shows the first ten matching elements in a popup
 * list. Picking an element reports it to the parent through OnSelectElement. Key-ups and facet
 * changes restart one shared one-shot timer, and when it fires the search runs on the renderer
 * with whatever term and facet are current at that moment. A SearchVersion counter, raised by
 * every search and every reset, lets a search that returns after a newer search or reset throw its
 * answer away. The timer is created in OnInitialized, so the handlers that restart it depend on
 * initialization having run first.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Fluxor;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Resources;
using Timer = System.Timers.Timer;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Components
{
    [Authorize]
    public sealed class ElementSearchField : ComponentBase, IDisposable
    {
        /// <summary>
        /// Debounce delay in milliseconds, used as the timer interval, so a search starts 300 ms
        /// after the last restart.
        /// </summary>
        private const int INPUT_TIMEOUT = 300;

        /// <summary>
        /// Backs the popup list. It is cleared and refilled in place rather than replaced, and the
        /// popup is rendered only while it holds at least one item.
        /// </summary>
        private List<UiElement> ElementSearchResults { get; set; } = new List<UiElement>();

        [Parameter]
        public string CurrentCompanyId { get; set; }

        [Parameter]
        public string CurrentStorageId { get; set; }

        /// <summary>
        /// Indicates whether the element search results are currently loading.
        /// </summary>
        public bool IsLoading { get; set; }

        [Parameter]
        public EventCallback<UiElement> OnSelectElement { get; set; }

        private Dropdown? FacetDropdown { get; set; }

        /// <summary>
        /// A one-shot debounce timer. Every Stop-then-Start pushes the pending search back by a
        /// full INPUT_TIMEOUT.
        /// </summary>
        private Timer? InputTimer { get; set; }

        /// <summary>
        /// Generation counter for searches. A search keeps the value it incremented to, and resets
        /// also increment it, so a reply is used only if no newer search or reset happened
        /// meanwhile. Example: search A takes 5, the user types again and search B takes 6, then
        /// A's reply arrives and 5 != 6, so A's reply is dropped.
        /// </summary>
        private int SearchVersion { get; set; }

        /// <summary>
        /// A null facet stands for the "All" option, so the search is not narrowed to any facet.
        /// </summary>
        private bool IsSelectionEmpty => SelectedFacet is null;

        [Inject]
        private ISearchApi SearchApi { get; init; } = null!;

        [Inject]
        private IDateService DateService { get; set; } = null!;

        [Inject]
        private INavigationService NavigationService { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

        [Inject]
        private IDispatcher Dispatcher { get; set; } = null!;

        // Beginning of variables for dropdown

        private string SearchIcon => !string.IsNullOrWhiteSpace(SearchTerm) ? "fas fa-times" : "fas fa-search";

        private string? SearchTerm { get; set; }

        [Parameter]
        public UiElement? SelectedElement { get; set; }

        private AggregatedFacetInfo? SelectedFacet { get; set; }

        /// <summary>
        /// The toggle label. The null-forgiving access is reached only when a facet is selected.
        /// </summary>
        private string SelectionText => IsSelectionEmpty ? SharedResources.TopBar_All : SelectedFacet!.Name;

        [Parameter]
        public IEnumerable<AggregatedFacetInfo>? SingleSelectionOptions { get; set; }

        // End of variables for dropdown

        public void Dispose()
        {
            // The null-conditional call covers disposal before OnInitialized has created the
            // timer.
            InputTimer?.Dispose();
        }

        protected override void OnInitialized()
        {
            // A System.Timers.Timer interval is in milliseconds, and its Elapsed event is raised
            // on a thread-pool thread, not the render thread.
            InputTimer = new Timer(INPUT_TIMEOUT);
            InputTimer.Elapsed += TimerElapsed;
            // With AutoReset off, each Start gives exactly one Elapsed. A pause in typing then
            // triggers a single search rather than one every 300 ms.
            InputTimer.AutoReset = false;
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            // This runs on every parameter update. While the parent holds a selected element, the
            // input keeps showing that element's name and any typed text is overwritten on the
            // parent's next render.
            if (SelectedElement != null)
                SearchTerm = SelectedElement.Name;
            base.OnParametersSet();
        }

        /*------------------------------- Beginning of facet dropdown functions ----------------------*/

        /// <summary>
        ///     Object to handle when a facet would change.
        /// </summary>
        /// <param name="option"> New selected option to set. </param>
        private void FacetChangedHandler(AggregatedFacetInfo? option)
        {
            // Closes the dropdown and reschedules the search, so results reflect the new facet
            // after the usual delay. Stop before Start restarts the countdown if it is already
            // running.
            FacetDropdown?.HideDropdown();
            SelectedFacet = option;
            InputTimer!.Stop();
            InputTimer.Start();
        }

        /*--------------------------------- End of facet dropdown functions --------------------------*/


        /// <summary>
        /// Handles the icon click event.
        /// </summary>
        private async Task OnIconClick()
        {
            // The button clears the selection whichever icon it shows: results are emptied, the
            // term is nulled and the parent receives null.
            await OnSelectElementInternal(null);
        }

        /// <summary>
        /// Handles the input click event.
        /// </summary>
        private async void OnInputClick()
        {
            // Clicking into the input while an element is selected drops that selection so a new
            // term can be typed. Without a selection the click does nothing.
            if (SelectedElement != null)
                await OnSelectElementInternal(null);
        }


        /// <summary>
        /// Handles the keypress event of the input field.
        /// </summary>
        /// <param name="keybordEventsArgs">The keyboard event arguments.</param>
        private async Task OnKeyPressed(KeyboardEventArgs keybordEventsArgs)
        {
            // Escape clears the term, facet and results and closes the dropdown, but unlike the
            // icon button it does not notify the parent.
            if (keybordEventsArgs.Code == "Escape")
            {
                await ResetAll();
                return;
            }

            // Arrow keys (codes such as "ArrowLeft") only move the caret or the selection, so they
            // do not restart the timer. A null Code falls through to the restart.
            if (keybordEventsArgs.Code?.Contains("Arrow") ?? false)
            {
                return;
            }

            // Any other key restarts the countdown. The oninput binder has already stored the new
            // text in SearchTerm, so the search reads the latest term.
            InputTimer!.Stop();
            InputTimer.Start();
        }

        /// <summary>
        /// Handles the selection of an element internally based on the element param.
        /// </summary>
        /// <param name="element">The element to be selected. Null to unselect current selection.</param>
        private async Task OnSelectElementInternal(UiElement? element)
        {
            // Clearing results first also raises SearchVersion, so a search still waiting on the
            // API cannot refill the list after the choice. The term is then set and the parent
            // notified; a null element leaves the term null.
            await ResetSearchResults();
            SearchTerm = element?.Name;
            await OnSelectElement.InvokeAsync(element);
        }

        /// <summary>
        /// Resets the search term, selected facet and search results. Also hides the facet dropdown.
        /// </summary>
        private async Task ResetAll()
        {
            SearchTerm = null;
            SelectedFacet = null;
            await ResetSearchResults();
            FacetDropdown?.HideDropdown();
        }

        /// <summary>
        /// Resets the search results by clearing the list of element search results and triggering a state change.
        /// </summary>
        private async Task ResetSearchResults()
        {
            // Raising the version invalidates any in-flight search, so its results cannot reappear
            // after the reset.
            SearchVersion++;
            IsLoading = false;
            ElementSearchResults.Clear();
            // InvokeAsync keeps the re-render on the renderer's context, because this is also
            // reached from the outside-click callback.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Searches for an element based on the specified search term.
        /// </summary>
        /// <param name="searchTerm">The search term to use for the search.</param>
        /// <param name="facet">The <see cref="AggregatedFacetInfo"/> object containing facet information.</param>
        private async Task SearchElement(string? searchTerm, AggregatedFacetInfo? facet)
        {
            // The list is cleared and the new version claimed before the early exit. An empty or
            // whitespace term, or a missing company or storage id, still empties the list and
            // invalidates older pending searches.
            ElementSearchResults.Clear();
            var version = ++SearchVersion;
            if (string.IsNullOrWhiteSpace(CurrentCompanyId) ||
                string.IsNullOrWhiteSpace(CurrentStorageId) ||
                string.IsNullOrWhiteSpace(searchTerm))
            {
                IsLoading = false;
                await InvokeAsync(StateHasChanged);
                return;
            }

            // The spinner is rendered before the API call, so it replaces the icon button while
            // the request runs.
            IsLoading = true;
            await InvokeAsync(StateHasChanged);

            // A term made only of word characters gets a trailing asterisk: "pump" is sent as
            // "pump*". Terms with spaces or punctuation, such as "pump 2", are sent unchanged.
            if (Regex.IsMatch(searchTerm, @"^\w+$"))
            {
                searchTerm += "*";
            }

            // pageSize 10 and pageIndex 1 cap the list at the first ten matches. A null facet id
            // means the search is not narrowed to a category.
            var searchOptions = SearchUtils.CreateEvvitorSearchOptions(CurrentStorageId, CurrentCompanyId,
                CultureInfo.CurrentCulture.LCID, pageSize: 10, pageIndex: 1, facetId: facet?.FacetId,
                searchTerm: searchTerm, enableFacets: false, useNameMatching: false);

            var answer = await SearchApi.GetSearchResultAsync(searchOptions);
            // A reset or newer search happened while awaiting. Returning here also leaves
            // IsLoading and the list to whichever call superseded this one.
            if (version != SearchVersion) return;

            // On failure the list stays empty and the error is logged together with the query
            // options. The spinner is still cleared below.
            if (!answer.IsSuccessStatusCode)
            {
                ElementSearchResults.Clear();

                Log.Error(answer.Error, "Error when retrieving searched elements with query model: {Query}",
                    searchOptions);
            }
            else
            {
                // Each hit is turned into a UiElement for display; the list was cleared at the
                // start of this call.
                ElementSearchResults.AddRange(
                    answer.Content.Values.ConvertAll(x => x.ToUiElement()));
            }

            IsLoading = false;

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Runs on a timer thread, not the render thread, so the search is marshalled onto the
        /// renderer through InvokeAsync. The search reads SearchTerm and SelectedFacet as they are when the
        /// timer fires.
        /// </summary>
        private async void TimerElapsed(object? source, System.Timers.ElapsedEventArgs e)
        {
            await InvokeAsync(() => SearchElement(SearchTerm, SelectedFacet));
        }

        /// <summary>
        /// The sequence numbers passed to the builder identify each source position for Blazor's
        /// diffing. They must stay constant for a position, which is why each loop below reuses the
        /// same numbers for every item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mt-4 flex relative bg-white border border-trueGray-300 shadow-sm rounded p-1 flex-1 items-center");

            builder.OpenComponent<Dropdown>(2);
            builder.AddAttribute(3, "Toggle", (RenderFragment)(toggle =>
            {
                toggle.OpenElement(4, "button");
                toggle.AddAttribute(5, "type", "button");
                toggle.AddAttribute(6, "class", "bg-trueGray-100 p-1 inline-flex items-center rounded-sm space-x-1 text-sm text-trueGray-500");
                toggle.OpenElement(7, "span");
                toggle.AddAttribute(8, "class", "max-w-[160px] truncate");
                toggle.AddContent(9, SelectionText);
                toggle.CloseElement();
                toggle.AddMarkupContent(10, "<i class=\"fas fa-caret-down\"></i>");
                toggle.CloseElement();
            }));
            builder.AddAttribute(11, "Content", (RenderFragment)(content =>
            {
                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", "w-full mt-2 max-w-sm max-h-80 overflow-y-auto overscroll-contain");

                content.OpenElement(14, "div");
                content.AddAttribute(15, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors flex items-start");
                content.OpenElement(16, "div");
                content.AddAttribute(17, "class", "flex items-center h-5");
                content.OpenElement(18, "input");
                content.AddAttribute(19, "id", "feedback-option-all");
                content.AddAttribute(20, "type", "radio");
                content.AddAttribute(21, "name", "facet");
                content.AddAttribute(22, "value", "all");
                // The "All" radio is checked exactly when no facet is selected.
                content.AddAttribute(23, "checked", IsSelectionEmpty);
                content.AddAttribute(24, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, _ => FacetChangedHandler(null)));
                content.AddAttribute(25, "class", "cursor-pointer focus:ring-blue-300 h-4 w-4 text-blue-600 bg-trueGray-300 border-0 rounded-full");
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(27, "div");
                content.AddAttribute(28, "class", "ml-2 text-sm border-box w-full");
                content.OpenElement(29, "label");
                content.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => FacetChangedHandler(null)));
                content.AddAttribute(31, "for", "feedback-option-all");
                content.AddAttribute(32, "class", "cursor-pointer block text-trueGray-500");
                content.AddContent(33, "All");
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // The parent must supply SingleSelectionOptions before the dropdown renders this
                // content. The null-forgiving operator adds no guard against null.
                foreach (var facet in SingleSelectionOptions!)
                {
                    content.OpenElement(34, "div");
                    content.AddAttribute(35, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors flex items-start");
                    content.OpenElement(36, "div");
                    content.AddAttribute(37, "class", "flex items-center h-5");
                    content.OpenElement(38, "input");
                    content.AddAttribute(39, "id", "feedback-option-input-" + facet.FacetId?.ToLower());
                    content.AddAttribute(40, "name", "singleoption");
                    content.AddAttribute(41, "type", "radio");
                    content.AddAttribute(42, "value", facet.Name);
                    // Selection is matched by FacetId, not by reference, so a facet from a fresh
                    // options list still shows as checked.
                    content.AddAttribute(43, "checked", SelectedFacet?.FacetId == facet.FacetId);
                    // The Any check is true for any item taken from this same sequence, so this
                    // reduces to Count() == 1. With one facet its radio is disabled; with two or
                    // more, all are enabled.
                    content.AddAttribute(44, "disabled", SingleSelectionOptions!.Count() == 1 && SingleSelectionOptions!.Any(x => x.FacetId == facet.FacetId));
                    // C# foreach gives each iteration its own variable, so every option's handler
                    // captures its own facet.
                    content.AddAttribute(45, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, _ => FacetChangedHandler(facet)));
                    content.AddAttribute(46, "class", "cursor-pointer focus:ring-blue-300 h-4 w-4 text-blue-600 bg-trueGray-300 border-0 rounded-full");
                    content.CloseElement();
                    content.CloseElement();
                    content.OpenElement(48, "div");
                    content.AddAttribute(49, "id", "feedback-option-label-" + facet.FacetId?.ToLower());
                    content.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => FacetChangedHandler(facet)));
                    content.AddAttribute(51, "class", "ml-2 text-sm border-box w-full");
                    content.OpenElement(52, "label");
                    content.AddAttribute(53, "for", "feedback-option-input-" + facet.Name);
                    content.AddAttribute(54, "class", "cursor-pointer block text-trueGray-500");
                    content.AddContent(55, facet.Name);
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }

                content.CloseElement();
            }));
            // Stores the rendered Dropdown so the handlers can call HideDropdown. It is null until
            // the first render, hence the null-conditional calls.
            builder.AddComponentReferenceCapture(56, value => FacetDropdown = (Dropdown)value);
            builder.CloseComponent();

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "relative w-full flex items-center");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "flex-1 mx-2");
            builder.OpenElement(62, "input");
            // Key-up drives the debounce. The text itself is stored by the oninput binder below,
            // which fires before key-up for a typed character.
            builder.AddAttribute(63, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyPressed));
            builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)OnInputClick));
            builder.AddAttribute(65, "type", "text");
            builder.AddAttribute(66, "class", "w-full flex text-sm flex-1 p-0 border-0 bg-transparent focus:border-0 focus:ring-0 placeholder-trueGray-400");
            builder.AddAttribute(67, "placeholder", (string)Localizer["ElementSearchField_Search"]);
            builder.AddAttribute(68, "autocomplete", "on");
            builder.AddAttribute(69, "value", BindConverter.FormatValue(SearchTerm));
            // The two-way binding writes each input event into SearchTerm. SetUpdatesAttributeName
            // marks "value" as maintained by this handler, so re-renders do not fight the
            // browser's own edits.
            builder.AddAttribute(70, "oninput", EventCallback.Factory.CreateBinder(this, value => SearchTerm = value, SearchTerm));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            // While loading, the spinner takes the place of the clear/search button, so the button
            // cannot be clicked until the search completes or is reset.
            if (IsLoading)
            {
                builder.AddMarkupContent(71, "<div class=\"w-7 h-7 inline-flex items-center justify-center\"><i class=\"text-trueGray-400 far w-4 h-4 fa-spin fa-spinner-third\"></i></div>");
            }
            else
            {
                builder.OpenElement(72, "button");
                builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnIconClick));
                builder.AddAttribute(74, "type", "button");
                builder.AddAttribute(75, "class", "w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-inset focus:ring-trueGray-300");
                builder.OpenElement(76, "i");
                builder.AddAttribute(77, "class", "text-trueGray-400 " + SearchIcon);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The popup exists only while there are results. Any reset, including an outside
            // click, removes it.
            if (ElementSearchResults.Count > 0)
            {
                builder.OpenElement(78, "div");
                builder.AddAttribute(79, "role", "menu");
                builder.AddAttribute(80, "aria-orientation", "vertical");
                builder.AddAttribute(81, "tabindex", "-1");
                builder.AddAttribute(82, "class", "w-full top-full mt-3 z-50 absolute rounded-md bg-white border border-trueGray-300 shadow-lg outline-none focus:ring focus:ring-trueGray-200");
                builder.OpenComponent<OutsideHandleContainer>(83);
                // Clicking outside the popup empties the results and invalidates any pending
                // search, but keeps the term and facet.
                builder.AddComponentParameter(84, "OnClickOutside", (Action)(async () => await ResetSearchResults()));
                builder.AddAttribute(85, "ChildContent", (RenderFragment)(results =>
                {
                    results.OpenElement(86, "div");
                    results.AddAttribute(87, "class", "py-1 overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full max-h-28");
                    results.AddAttribute(88, "role", "none");
                    results.OpenElement(89, "ul");
                    results.AddAttribute(90, "class", "text-trueGray-500 text-sm");

                    foreach (var element in ElementSearchResults)
                    {
                        results.OpenElement(91, "li");
                        // Each row's handler captures its own element. Choosing one clears the
                        // list, fills the input with its name and reports it to the parent.
                        results.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelectElementInternal(element)));
                        results.AddAttribute(93, "class", "block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm");
                        results.AddContent(94, element.Name);
                        results.OpenElement(96, "div");
                        results.AddAttribute(97, "class", "flex items-center");
                        results.OpenComponent<Tag>(98);
                        results.AddComponentParameter(99, "TypeId", element.Type);
                        results.AddComponentParameter(100, "Title", element.ConsolidatedTypeName);
                        results.AddComponentParameter(101, "HoverTitle", element.ConsolidatedTypeName);
                        results.CloseComponent();
                        results.CloseElement();
                        results.CloseElement();
                    }

                    results.CloseElement();
                    results.CloseElement();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
