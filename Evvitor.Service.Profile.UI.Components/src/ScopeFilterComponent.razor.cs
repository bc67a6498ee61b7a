using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Base.Components.Toggles;
using Evvitor.Service.Profile.UI.Components.Models;
using Evvitor.Service.Profile.Client.ProfileClient;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.Service.Profile.UI.Components.Extensions;
using Evvitor.Service.Profile.UI.Components.Resources;
using Evvitor.Service.Profile.UI.Components.Shared;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Evvitor.Service.Profile.UI.Components {
    public class ScopeFilterComponent : ComponentBase
    {
        #region Element's Parameters
        /// <summary>
        /// The current assigned Company Identifier.
        /// </summary>
        [Parameter]
        public string CompanyId {
            get;
            init;
        } = string.Empty;

        /// <summary>
        /// Indicates if the locations options are disabled.
        /// </summary>
        [Parameter]
        public bool DisableLocations {
            get;
            init;
        }

        /// <summary>
        /// Indicates if the org units options are disabled.
        /// </summary>
        [Parameter]
        public bool DisableOrgUnits {
            get;
            init;
        }

        /// <summary>
        /// Indicates if the roles options are disabled.
        /// </summary>
        [Parameter]
        public bool DisableRoles {
            get;
            init;
        }

        /// <summary>
        /// Indicates if the tags options are disabled.
        /// </summary>
        [Parameter]
        public bool DisableTags {
            get;
            init;
        }

        /// <summary>
        /// Indicates if the valid state filter button is disabled.
        /// </summary>
        [Parameter]
        public bool DisableValidStateFilter {
            get;
            init;
        }

        /// <summary>
        /// Indicates if the element is visible.
        /// </summary>
        [Parameter]
        public bool IsVisible {
            get {
                return _isVisible;
            }
            set {
                // Copies are taken only on a hidden-to-visible transition. Reopening the panel
                // therefore discards any edits that were not saved, while setting the same value
                // again keeps them.
                if (_isVisible != value) {
                    _isVisible = value;

                    // Copy filters.
                    if (value) {
                        CopyCurrentFilters();
                    }
                }
            }
        }

        /// <summary>
        /// The Language Code Identifier.
        /// </summary>
        [Parameter]
        public int Lcid {
            get;
            init;
        }

        /// <summary>
        /// A delegate that is called whenever the user closes the element. 
        /// </summary>
        [Parameter]
        public EventCallback OnClosed {
            get;
            init;
        }

        /// <summary>
        /// A delegate that is called whenever the user requests to learn more. 
        /// </summary>
        [Parameter]
        public EventCallback OnLearnMoreClick {
            get;
            init;
        }

        /// <summary>
        /// A delegate that is called whenever the user saves the selection of Locations, OrgUNits, or Roles.
        /// </summary>
        [Parameter]
        public EventCallback<ScopeFilterValueDto> OnScopeFilterChanged {
            get;
            init;
        }

        /// <summary>
        /// The parent identifier who stores the persisted scope filters.
        /// </summary>
        [Parameter]
        public Guid StorageId
        {
            get;
            init;
        }
        #endregion

        #region Element's Properties
        /// <summary>
        /// Gets or sets the element's localizer.
        /// </summary>
        [Inject]
        private IStringLocalizer<SharedResources> Localizer {
            get;
            set;
        }

        /// <summary>
        /// The Default CSS Style to show when the element is loading data.
        /// </summary>
        private static string CssStyle {
            get {
                return "pointer-events: none;\r\n            top: 0px;\r\n            right: 0px;\r\n            bottom: 0px;\r\n            left: 0px;\r\n            display: flex;\r\n            height: 50vh;\r\n            align-items: center;\r\n            justify-content: center;";
            }
        }

        /// <summary>
        /// Indicates if it contains any scope filters (origin of the data).
        /// </summary>
        private bool AnyScopeFilters {
            get {
                // The valid-state toggle is deliberately excluded from this check; only sources of
                // element data count.
                return !DisableRoles || !DisableLocations || !DisableOrgUnits || !DisableTags;
            }
        }

        /// <summary>
        /// Gets or sets the element search service.
        /// </summary>
        [Inject]
        private IAsyncElementSearch ElementSearch {
            get;
            init;
        }

        /// <summary>
        /// Gets or sets the profile client.
        /// </summary>
        [Inject]
        private IProfileClient ProfileClient {
            get;
            init;
        }

        /// <summary>
        /// Indicates if it retrieves data from a valid state or not.
        /// </summary>
        private bool ShowOnlyValidObjects {
            get;
            set;
        }

        /// <summary>
        /// Indicates if it retrieves data from a valid state or not (For Cancelation).
        /// </summary>
        private bool ShowOnlyValidObjectsCopy {
            get;
            set;
        }
        #endregion

        #region Element's Methods
        /// <summary>
        /// It invoked whenever all component has been initialized.
        /// </summary>
        /// <returns>A task containing the asynchronous operation.</returns>
        protected override Task OnInitializedAsync() {
            // The first parameter pass's Lcid is loaded here, so OnParametersSetAsync doesn't
            // start a second load beside this one.
            _previousLcid = Lcid;

            // Create a context.
            return InvokeAsync(GetScopeFilter);
        }

        /// <summary>
        /// It invoked whenever all parameters have been set.
        /// </summary>
        /// <returns>A task containing the asynchronous operation.</returns>
        protected override Task OnParametersSetAsync() {
            // The first load runs from OnInitializedAsync. After that, only a language change
            // reloads, because the element searches depend on the culture.
            if (_previousLcid != Lcid) {
                _previousLcid = Lcid;

                // Create a context.
                return InvokeAsync(GetScopeFilter);
            }

            return base.OnParametersSetAsync();
        }

        /// <summary>
        /// Renders the filters panel.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            // Nothing at all is emitted while hidden. The copies made in the IsVisible setter are
            // what the panel shows once it opens.
            if (!IsVisible) {
                return;
            }

            // Dialog.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "data-id", "divScopeFilter");
            builder.AddAttribute(2, "class", "fixed inset-0 overflow-y-auto overscroll-contain z-10");
            builder.AddAttribute(3, "aria-labelledby", "modal-title");
            builder.AddAttribute(4, "role", "dialog");
            builder.AddAttribute(5, "aria-modal", "true");
            builder.AddMarkupContent(6, "<div class=\"fixed inset-0 bg-black bg-opacity-25 transition-opacity\"></div>");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "relative min-h-screen flex items-start justify-center py-14 px-4");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "relative bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-y-auto shadow-xl transition-all my-8 w-full sm:max-w-lg md:max-w-2xl lg:max-w-3xl sm:p-6");

            // Header.
            builder.OpenRegion(11);
            // Each helper restarts its sequence numbers at 0. The surrounding region keeps them
            // apart from the numbers used in this method.
            BuildHeader(builder);
            builder.CloseRegion();

            // Content.
            if (_isLoading) {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "style", CssStyle);
                builder.AddMarkupContent(14, "<i class=\"text-trueGray-400 far fa-5x fa-spin fa-spinner-third\"></i>");
                builder.CloseElement();
            }
            else if (AnyScopeFilters) {
                builder.OpenRegion(15);
                BuildFilters(builder);
                builder.CloseRegion();

                builder.OpenRegion(16);
                BuildActions(builder);
                builder.CloseRegion();
            }
            else {
                builder.OpenRegion(17);
                BuildMessage(builder, "UI_NoFiltersToDisplay");
                builder.CloseRegion();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// It adds a new status.
        /// </summary>
        /// <param name="key">The state's key.</param>
        private void AddState(string key) {
            // Membership is tested on the localized text, not the key. A state stored under one
            // language will not match the button text in another.
            var state = Localizer[key].Value;

            // Verify.
            if (States.Contains(state)) {
                // A second click on the same state removes it, so each button acts as an on/off
                // toggle.
                States.Remove(state);
            }
            else {
                States.Add(state);
            }
        }

        /// <summary>
        /// Renders the close and save buttons.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        private void BuildActions(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mt-5 sm:mt-4 sm:flex sm:flex-row-reverse");

            // Close.
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "data-id", "btnClose");
            builder.AddAttribute(4, "type", "button");
            builder.AddAttribute(5, "class", "btn btn--white w-full sm:w-auto sm:ml-3");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            builder.AddContent(7, Localizer["UI_Close"].Value);
            builder.CloseElement();

            // Save.
            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "data-id", "btnSave");
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "class", "mt-2 btn btn--blue w-full sm:w-auto sm:mt-0");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddContent(13, Localizer["UI_Save"].Value);
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders a labelled filter row.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        /// <param name="key">The label's key.</param>
        /// <param name="type">The scope filter type.</param>
        /// <param name="elements">The elements being edited.</param>
        private void BuildFilterRow(RenderTreeBuilder builder, string key, ScopeFilterType type, List<ScopeFilterElement> elements) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flex items-end space-x-2");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "mb-3 w-1/4 text-trueGray-500 text-sm");
            builder.AddContent(4, Localizer[key].Value);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "relative flex-1");
            builder.OpenRegion(7);
            BuildScopeFilterValue(builder, type, elements);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the roles, states and remaining filters.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        private void BuildFilters(RenderTreeBuilder builder) {
            // Roles.
            if (!DisableRoles) {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "mt-4");
                builder.OpenElement(2, "p");
                builder.AddAttribute(3, "class", "font-bold mb-2 truncate");
                builder.AddContent(4, Localizer["UI_AssignedRoles"].Value);
                builder.CloseElement();
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "relative flex-1");
                builder.OpenRegion(7);
                BuildScopeFilterValue(builder, ScopeFilterType.Role, RolesCopy);
                builder.CloseRegion();
                builder.CloseElement();
                builder.CloseElement();
            }

            // States.
            if (States.Any()) {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "mt-4");
                builder.OpenElement(10, "p");
                builder.AddAttribute(11, "class", "font-bold mb-2 truncate");
                builder.AddContent(12, Localizer["UI_AppliedStatus"].Value);
                builder.CloseElement();
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "class", "isolate inline-flex items-center rounded-full");
                builder.OpenRegion(15);
                BuildStateButton(builder, "btnValid", "UI_Valid");
                builder.CloseRegion();
                builder.OpenRegion(16);
                BuildStateButton(builder, "btnReleased", "UI_Released");
                builder.CloseRegion();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Remaining filters.
            if (!DisableLocations || !DisableOrgUnits || !DisableTags || !DisableValidStateFilter) {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "mt-4");
                builder.OpenElement(19, "p");
                builder.AddAttribute(20, "class", "font-bold mb-2 truncate");
                builder.AddContent(21, Localizer["UI_SetFilters"].Value);
                builder.CloseElement();
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "flex flex-col gap-y-3");

                if (!DisableLocations) {
                    builder.OpenRegion(24);
                    BuildFilterRow(builder, "UI_Locations", ScopeFilterType.Location, LocationsCopy);
                    builder.CloseRegion();
                }

                if (!DisableOrgUnits) {
                    builder.OpenRegion(25);
                    BuildFilterRow(builder, "UI_Organizations", ScopeFilterType.Organization, OrganizationsCopy);
                    builder.CloseRegion();
                }

                if (!DisableTags) {
                    builder.OpenRegion(26);
                    BuildFilterRow(builder, "UI_Tags", ScopeFilterType.Tag, TagsCopy);
                    builder.CloseRegion();
                }

                if (!DisableValidStateFilter) {
                    builder.OpenElement(27, "div");
                    builder.AddAttribute(28, "class", "flex items-end space-x-2 mt-4");
                    builder.OpenElement(29, "div");
                    builder.AddAttribute(30, "class", "relative flex-1");
                    builder.OpenComponent<Toggle>(31);
                    builder.AddComponentParameter(32, "OnToggle", EventCallback.Factory.Create<bool>(this, OnToggleValidObjectsOnly));
                    // The toggle is bound to the edit copy, so flipping it changes nothing
                    // persisted until Save succeeds.
                    builder.AddComponentParameter(33, "Value", ShowOnlyValidObjectsCopy);
                    builder.AddComponentParameter(34, "TitlePrefixed", true);
                    builder.AddComponentParameter(35, "Title", Localizer["UI_ShowOnlyValidObjects"].Value);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
            else {
                builder.OpenRegion(36);
                BuildMessage(builder, "UI_NoAdditionalFiltersToDisplay");
                builder.CloseRegion();
            }
        }

        /// <summary>
        /// Renders the panel's header.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        private void BuildHeader(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-2 flex items-center space-x-2 justify-between");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex flex-col sm:flex-row sm:items-center sm:justify-between sm:space-x-2");
            builder.OpenElement(4, "p");
            builder.AddAttribute(5, "class", "leading-tight font-bold text-lg text-trueGray-800 truncate");
            builder.AddContent(6, Localizer["UI_MyFilters"].Value);
            builder.CloseElement();

            // Learn more.
            if (OnLearnMoreClick.HasDelegate) {
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "data-id", "btnLearnMore");
                builder.AddAttribute(9, "type", "button");
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LearnMore));
                builder.AddAttribute(11, "class", "underline hover:no-underline text-sm text-trueGray-500");
                builder.AddContent(12, Localizer["UI_LearnMore"].Value);
                builder.CloseElement();
            }

            builder.CloseElement();

            // Close.
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "ml-auto flex items-center");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "type", "button");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            builder.AddAttribute(18, "class", "relative ml-auto flex-shrink-0 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 hover:bg-trueGray-100 outline-none focus:ring-2 focus:ring-trueGray-300");
            builder.AddMarkupContent(19, "<i class=\"fas fa-times text-trueGray-400\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders a single message block.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        /// <param name="key">The message's key.</param>
        private void BuildMessage(RenderTreeBuilder builder, string key) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mt-4");
            builder.OpenElement(2, "p");
            builder.AddAttribute(3, "class", "font-bold mb-2 truncate");
            builder.AddContent(4, Localizer[key].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a scope filter value selector.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        /// <param name="type">The scope filter type.</param>
        /// <param name="elements">The elements being edited.</param>
        private void BuildScopeFilterValue(RenderTreeBuilder builder, ScopeFilterType type, List<ScopeFilterElement> elements) {
            builder.OpenComponent<ScopeFilterValueComponent>(0);
            builder.AddComponentParameter(1, "ScopeFilterType", type);
            builder.AddComponentParameter(2, "Elements", elements);
            builder.AddComponentParameter(3, "CompanyId", CompanyId);
            builder.AddComponentParameter(4, "StorageId", StorageId);
            builder.AddComponentParameter(5, "Lcid", Lcid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a state toggle button.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        /// <param name="dataId">The button's data identifier.</param>
        /// <param name="key">The state's key.</param>
        private void BuildStateButton(RenderTreeBuilder builder, string dataId, string key) {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "data-id", dataId);
            // The key is captured per button, so each handler toggles its own state.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddState(key)));
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "relative inline-flex items-center transition-all duration-300 first:rounded-l-md last:rounded-r-md px-5 py-1.5 text-sm font-medium " + GetCssClass(key) + " focus:z-10");
            builder.AddContent(5, Localizer[key].Value);
            builder.CloseElement();
        }

        /// <summary>
        /// Hides the filters panel.
        /// </summary>
        /// <returns>A task containing the asynchronous operation.</returns>
        private async Task Close() {
            // The value is set through the property, so hiding never triggers a copy. The edit
            // copies are left as they are until the next open replaces them.
            IsVisible = false;

            // Close.
            await OnClosed.InvokeAsync();
        }

        /// <summary>
        /// Creates a copy of the current filters.
        /// </summary>
        private void CopyCurrentFilters() {
            // Create copies.
            LocationsCopy = Locations.GetCopy();
            OrganizationsCopy = Organizations.GetCopy();
            TagsCopy = Tags.GetCopy();
            RolesCopy = Roles.GetCopy();
            ShowOnlyValidObjectsCopy = ShowOnlyValidObjects;
        }

        /// <summary>
        /// Gets the CSS Class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>A string containing the CSS class.</returns>
        private string GetCssClass(string key) {
            string value = Localizer[key].Value;

            bool contains = States.Contains(value);
            // Selected states get the blue style and unselected states the grey one. The check
            // uses the same localized text as AddState.
            return contains ? "text-white bg-blue-600 hover:bg-blue-600" : "text-gray-800 bg-trueGray-200 hover:bg-trueGray-300";
        }

        /// <summary>
        /// Gets the scope filter.
        /// </summary>
        /// <returns>A task containing the asynchronous operation.</returns>
        private async Task GetScopeFilter() {
            try {
                _isLoading = true;

                // A failed result or a null content leaves every list as it was and reports
                // nothing to the page.
                var result = await ProfileClient.GetScopeFilterAsync(StorageId, CompanyId);
                if (result.Success && result.Content != null) {
                    var searchTasks = new List<Task>();
                    var value = result.Content.Value;

                    // Locations.
                    if (!DisableLocations) {
                        searchTasks.Add(SearchElementsById(value.Locations, Locations));
                    }

                    // OrgUnits.
                    if (!DisableOrgUnits) {
                        searchTasks.Add(SearchElementsById(value.Organizations, Organizations));
                    }

                    // Roles.
                    if (!DisableRoles) {
                        searchTasks.Add(SearchElementsById(value.Roles, Roles));
                    }

                    // Tags.
                    if (!DisableTags) {
                        searchTasks.Add(SearchElementsById(value.Tags, Tags));
                    }

                    // Wait asynchronously.
                    if (searchTasks.Any()) {
                        // The searches run concurrently; each one fills only its own list, so they
                        // never write to the same collection.
                        await Task.WhenAll(searchTasks);
                    }

                    // States.
                    States = value.States.ToList();

                    // Only valid objects.
                    ShowOnlyValidObjects = value.ShowOnlyValidObjects;

                    // Refresh.
                    CopyCurrentFilters();

                    // Get the scope filter.
                    var scopeFilter = GetScopeFilterValue(value);

                    // Refresh.
                    await RefreshFilters(scopeFilter);
                    await InvokeAsync(StateHasChanged);
                }
            } finally {
                _isLoading = false;
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Gets the scope filter value.
        /// </summary>
        /// <param name="value">The values.</param>
        /// <returns>A <see cref="ScopeFilterValueDto"/> instance.</returns>
        private ScopeFilterValueDto GetScopeFilterValue(ScopeFilterValueDto value) {
            // Get the locations.
            var locations = DisableLocations ? new List<Guid>() : value.Locations;

            // Get the org units.
            var orgUnits = DisableOrgUnits ? new List<Guid>() : value.Organizations;

            // Get the roles.
            var roles = DisableRoles ? new List<Guid>() : value.Roles;

            // Get the tags.
            var tags = DisableTags ? new List<Guid>() : value.Tags;

            // Get the scope filter value.
            return new ScopeFilterValueDto(locations, orgUnits, roles, StatesCopy, tags, !DisableValidStateFilter && value.ShowOnlyValidObjects);
        }

        /// <summary>
        /// Shows the user the Learn More section.
        /// </summary>
        private void LearnMore() {
            // Refresh.
            OnLearnMoreClick.InvokeAsync();
        }

        /// <summary>
        /// Toggles the only valid objects state.
        /// </summary>
        /// <param name="value">A boolean representing the state.</param>
        /// <returns>A task containing the asynchronous operation.</returns>
        private async Task OnToggleValidObjectsOnly(bool value) {
            // Only the copy changes here. ShowOnlyValidObjects takes the value in RestoreFilters
            // after a successful save.
            ShowOnlyValidObjectsCopy = value;
            await InvokeAsync(StateHasChanged);
        }    

        /// <summary>
        /// Refreshes the filters.
        /// </summary>
        /// <param name="values">The scope filter values.</param>
        /// <returns>A task containing the asynchronous operation.</returns>
        private async Task RefreshFilters(ScopeFilterValueDto values) {
            // Refresh.
            await OnScopeFilterChanged.InvokeAsync(values);
        }

        /// <summary>
        /// Applies the edited copies to the current filters.
        /// </summary>
        private void RestoreFilters() {
            // Restore copies.
            Locations = LocationsCopy.GetCopy();
            Organizations = OrganizationsCopy.GetCopy();
            Tags = TagsCopy.GetCopy();
            Roles = RolesCopy.GetCopy();
            ShowOnlyValidObjects = ShowOnlyValidObjectsCopy;
        }

        /// <summary>
        /// Saves the filters and closes the panel.
        /// </summary>
        /// <returns>A task containing the asynchronous operation.</returns>
        private async Task Save() {
            // Get the values.
            var locations = (!DisableLocations ? LocationsCopy : Locations).Select((s) => {
                // Only the ContainerId of each element is persisted. Display data is rebuilt by
                // the search on the next load.
                return s.ContainerId;
            }).ToList();

            // Get the org units.
            var orgUnits = (!DisableOrgUnits ? OrganizationsCopy : Organizations).Select((s) => {
                return s.ContainerId;
            }).ToList();

            // Get the roles.
            var roles = (!DisableRoles ? RolesCopy : Roles).Select((s) => {
                return s.ContainerId;
            }).ToList();

            // Get the tags.
            var tags = (!DisableTags ? TagsCopy : Tags).Select((s) => {
                return s.ContainerId;
            }).ToList();

            // Valid state.
            var isValid = !DisableValidStateFilter ? ShowOnlyValidObjectsCopy : ShowOnlyValidObjects;

            // Create the data.
            var values = new ScopeFilterValueDto(locations, orgUnits, roles, States, tags, isValid);
            var request = new CreateOrReplaceScopeFilterRequestDto(values);

            // Invoke the service.
            var result = await ProfileClient.CreateOrReplaceScopeFilterAsync(request, StorageId, CompanyId);
            // If the save fails, nothing is committed and the panel stays visible with the edits
            // in place. OnClosed is still raised below.
            if (result.Success) {
                RestoreFilters();

                // Get the scope filter.
                values = GetScopeFilterValue(values);

                // Refresh.
                await RefreshFilters(values);

                // Hide the control.
                IsVisible = false;
            }

            // Close.
            await OnClosed.InvokeAsync();
        }

        /// <summary>
        /// Searches the elements by identifier.
        /// </summary>
        /// <param name="ids">The element identifiers.</param>
        /// <param name="elements">The elements to fill.</param>
        /// <returns>A task containing the asynchronous operation.</returns>
        private async Task SearchElementsById(IEnumerable<Guid> ids, List<ScopeFilterElement> elements) {
            // An empty id list skips the search call entirely.
            if (ids.Any()) {
                // CultureInfo.GetCultureInfo throws for an Lcid it does not recognise, so an
                // unknown Lcid fails the whole load.
                var results = (await ElementSearch.SearchByIdentifiersAsync(CompanyId, StorageId, CultureInfo.GetCultureInfo(Lcid), ids)).Where((r) => {
                    // Results whose ContainerId is already in the list are skipped. Repeated
                    // loads, such as after a language change, therefore do not duplicate elements.
                    return elements.All((e) => {
                        return e.ContainerId != r.ContainerId;
                    });
                }).Select((s) => {
                    return new ScopeFilterElement(s);
                });

                // Verify.
                if (results.Any()) {
                    elements.AddRange(results);
                }
            }
        }
        #endregion

        #region Element's References
        /// <summary>
        /// Indicates if the control is loading.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Indicates if the control is visible.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Gets or sets the current Locations.
        /// </summary>
        private List<ScopeFilterElement> Locations {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the current Locations for editing until it's saved.
        /// </summary>
        private List<ScopeFilterElement> LocationsCopy {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the current organizations.
        /// </summary>
        private List<ScopeFilterElement> Organizations {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the current organizations for editing until it's saved.
        /// </summary>
        private List<ScopeFilterElement> OrganizationsCopy {
            get;
            set;
        } = [];

        /// <summary>
        /// The previously assigned Lcid.
        /// </summary>
        private int _previousLcid;

        /// <summary>
        /// Gets or sets the current assigned roles.
        /// </summary>
        private List<ScopeFilterElement> Roles {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the current roles for editing until it's saved.
        /// </summary>
        private List<ScopeFilterElement> RolesCopy {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the states.
        /// </summary>
        private List<string> States {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the states for editing until it's saved.
        /// </summary>
        private List<string> StatesCopy {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        private List<ScopeFilterElement> Tags {
            get;
            set;
        } = [];

        /// <summary>
        /// Gets or sets the tags for editing until it's saved.
        /// </summary>
        private List<ScopeFilterElement> TagsCopy {
            get;
            set;
        } = [];
        #endregion
    }
}
