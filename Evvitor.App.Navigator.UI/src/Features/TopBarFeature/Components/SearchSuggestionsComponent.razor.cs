/*
 * Backs a Razor search-suggestion panel. It keeps the typed term in its own property and forwards
 * term changes, key presses, hovers and suggestion requests to the parent through event callbacks.
 * It reads the facet selection from the Fluxor global state. Changing a facet dispatches a
 * SelectFacetAction and then re-runs suggestions with the current term. Element names are returned
 * as HTML-encoded markup, with each match of the term wrapped in span tags for highlighting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.LearnMoreModalFeature;
using Evvitor.App.Navigator.UI.Features.TopBarFeature.Components;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.App.Navigator.UI.Features.TopBarFeature.Components
{
    [Authorize]
    public partial class SearchSuggestionsComponent : ComponentBase
    {
        private Dropdown _facetsDropdown;
        private ElementReference _inputField;
        [Parameter] public List<EvvitorAutocompleteValue> AutocompleteValues { get; set; } = new();
        [Parameter] public EventCallback CloseSuggestionUI { get; set; }
        [Parameter] public ElementItem CurrentSuggestedResult { get; set; }
        [Parameter] public EventCallback ExecuteNewSearch { get; set; }
        [Parameter] public EventCallback<string> ExecuteSuggestion { get; set; }
        [Parameter] public string InitialSuggestionTerm { get; set; }
        [Parameter] public bool LoadingSuggestions { get; set; }
        [Parameter] public EventCallback<string> OnChangeCurrentSearchTerm { get; set; }
        [Parameter] public EventCallback<INavigationElement> OnNavigate { get; set; }
        [Parameter] public EventCallback<KeyboardEventArgs> OnSearchBoxKeyUp { get; set; }
        [Parameter] public EventCallback<ElementItem> OnSetCurrentSuggestedResult { get; set; }
        [Parameter] public bool ResetSearchDisabled { get; set; }
        [Parameter] public EventCallback ResetSuggestion { get; set; }
        [Parameter] public bool ShowSearchSuggester { get; set; }
        [Parameter] public long? SuggestionsFullCount { get; set; }
        [Parameter] public List<ElementItem> SuggestedResults { get; set; } = new();
        /// <summary>
        /// Set from InitialSuggestionTerm only in OnInitializedAsync, so later changes to that
        /// parameter do not reach it. After that, only this component's own handlers change it.
        /// </summary>
        public string SuggestionTerm { get; set; }

        /// <summary>
        /// Shows the TopBar_All resource when no facet is selected. Otherwise it joins the selected
        /// names with commas, for example facets A and B give "A, B".
        /// </summary>
        private string FacetSelectorText => IsSelectionEmpty
            ? SharedResources.TopBar_All
            : string.Join(", ", SelectedFacets.Select(facet => facet.Name));

        /// <summary>
        /// First() throws on an empty RootPath. Both this and LastRootPathElement need
        /// CurrentSuggestedResult and its Element to be non-null.
        /// </summary>
        private RootPathElement FirstRootPathElement => CurrentSuggestedResult.Element.RootPath.First();

        [Inject]
        private IState<GlobalState> GlobalState { get; init; }

        /// <summary>
        /// All() returns true for an empty facet list, so having no facets counts as an empty
        /// selection.
        /// </summary>
        private bool IsSelectionEmpty => GlobalState.Value.Facets.All(facet => !facet.IsSelected);

        private RootPathElement LastRootPathElement => CurrentSuggestedResult.Element.RootPath[^1];

        [Inject]
        private NavigationManager NavigationManager { get; init; }

        /// <summary>
        /// Builds a new set from the global state on every access.
        /// </summary>
        private HashSet<AggregatedFacetInfo> SelectedFacets => GlobalState.Value.Facets.Where(facet => facet.IsSelected).ToHashSet();

        private bool ShowLearnMoreModal { get; set; }

        /// <summary>
        /// Runs after every render, not just the first, so the input gets focus again each time the
        /// suggester is shown and re-rendered.
        /// </summary>
        protected override async void OnAfterRender(bool firstRender)
        {
            if (ShowSearchSuggester)
            {
                await _inputField.FocusAsync();
            }
        }

        protected override Task OnInitializedAsync()
        {
            SuggestionTerm = InitialSuggestionTerm;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The parent receives the new term first, and the suggestion request uses the same term
        /// afterwards.
        /// </summary>
        private async Task ChangeSearchTermAndRefreshSuggestions(string searchTerm)
        {
            SuggestionTerm = searchTerm;

            await OnChangeCurrentSearchTerm.InvokeAsync(searchTerm);
            await ExecuteSuggestion.InvokeAsync(SuggestionTerm);
        }

        private void CloseLearnMoreModal() => ShowLearnMoreModal = false;

        private async Task CloseSearchSuggester() => await CloseSuggestionUI.InvokeAsync();

        /// <summary>
        /// Acts only when the event value is a string equal to this facet's name. Any other value
        /// changes nothing and starts no suggestion request.
        /// </summary>
        private async Task FacetSelectionChangedHandler(ChangeEventArgs e, AggregatedFacetInfo facet)
        {
            if (e.Value is string currentFacetName && currentFacetName == facet.Name)
            {
                _facetsDropdown?.HideDropdown();
                Dispatcher.Dispatch(new SelectFacetAction(facet));

                await ExecuteSuggestion.InvokeAsync(SuggestionTerm);
            }
        }

        /// <summary>
        /// Returns null when the element, its name or the term is missing. Example: name "Pump
        /// Station" and term "pump" give one match at index 0 with length 4, so the result is
        /// "&lt;span&gt;Pump&lt;/span&gt; Station".
        /// </summary>
        private string GetHighlightedText(UiElement element)
        {
            if (element?.Name == null || string.IsNullOrWhiteSpace(SuggestionTerm))
            {
                return null;
            }

            var name = element.Name;
            var builder = new StringBuilder();
            var lastIndex = 0;

            // Escaping makes characters such as "." in the term match literally, and the match
            // ignores case.
            foreach (Match match in Regex.Matches(name, Regex.Escape(SuggestionTerm), RegexOptions.IgnoreCase))
            {
                // Encodes the text between the end of the previous match and the start of this
                // one. This part is empty when the matches touch.
                builder.Append(WebUtility.HtmlEncode(name.Substring(lastIndex, match.Index - lastIndex)));
                builder.Append("<span>").Append(WebUtility.HtmlEncode(match.Value)).Append("</span>");
                lastIndex = match.Index + match.Length;
            }

            // Adds the text after the last match. When nothing matches, lastIndex is still 0 and
            // the whole name is encoded.
            builder.Append(WebUtility.HtmlEncode(name.Substring(lastIndex)));

            return builder.ToString();
        }

        /// <summary>
        /// Sends the current bound term to the parent before passing the key event on.
        /// </summary>
        private async Task OnKeyUp(KeyboardEventArgs e)
        {
            await OnChangeCurrentSearchTerm.InvokeAsync(SuggestionTerm);
            await OnSearchBoxKeyUp.InvokeAsync(e);
        }

        private async Task OnMouseOverSuggestion(ElementItem element) => await OnSetCurrentSuggestedResult.InvokeAsync(element);

        private async Task ResetSelectedFacet()
        {
            _facetsDropdown?.HideDropdown();
            // Dispatches the same action type as a facet change, but with null instead of a facet,
            // and then re-runs suggestions.
            Dispatcher.Dispatch(new SelectFacetAction(null));

            await ExecuteSuggestion.InvokeAsync(SuggestionTerm);
        }

        private async Task ResetSuggestions()
        {
            // Clears the local term before the parent is told to reset.
            SuggestionTerm = string.Empty;

            await ResetSuggestion.InvokeAsync();
        }

        private void ShowLearnMoreModalHandler() => ShowLearnMoreModal = true;
    }
}
