/*
 * Lets the user pick who an action is assigned to: it shows a default assignee and searches users
 * by the text typed in. Each keystroke restarts a one-shot timer, and when it elapses
 * LoadSearchedUsers queries the search API on a timer thread, then hands the results back to the
 * renderer through InvokeAsync. The default assignee is the element's author, else a configured
 * contact taken from global state or fetched from the API, else a fallback entry chosen by a
 * feature flag. Each element change, selection or deletion is reported to the parent through
 * OnAssignedToChanged as a user id string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Components
{
    [Authorize]
    public partial class AssignedToComponent : FluxorComponent
    {
        /// <summary>
        /// Debounce delay in milliseconds: if "an" and then "ann" are typed within 300 ms, only one
        /// search runs, for "ann".
        /// </summary>
        private const int INPUT_TIMEOUT = 300;
        /// <summary>
        /// A filter of "ab" is long enough to search, while "a" is not.
        /// </summary>
        private const int MIN_SEARCH_CHARS = 2;

        /// <summary>
        /// FilterValue decides whether a search runs at all, while InputValue is the term that is
        /// sent and later compared against; OnInput sets both to the same text.
        /// </summary>
        private string FilterValue { get; set; }
        private System.Timers.Timer InputTimer { get; set; }
        private string InputValue { get; set; }
        private List<UserRef> AssignedToPossibleUsers { get; set; } = new List<UserRef>();

        public string AssignedToUserId { get; set; } = string.Empty;

        /// <summary>
        /// The current assignee; DeleteAssignee sets it to null.
        /// </summary>
        private UserRef SelectedUser { get; set; }

        [Parameter]
        public UiElement Element { get; set; }

        [Parameter]
        public EventCallback<string> OnAssignedToChanged { get; init; }

        [Inject]
        private IStateSelection<ActionModalState, UiElement> ElementSelector { get; init; }

        [Inject]
        private IDateService DateService { get; set; }
        [Inject]
        private IFeatureService FeatureService { get; init; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IState<GlobalFeature.Store.GlobalState> GlobalState { get; init; }

        [Inject]
        private INavigatorApi NavigatorApi { get; init; }

        [Inject]
        private INavigationService NavigationService { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }
        [Inject]
        private ISearchApi SearchApi { get; init; }

        protected override void Dispose(bool disposing)
        {
            // Releases the debounce timer so no further searches are scheduled once the component
            // is gone.
            InputTimer?.Dispose();
            base.Dispose(disposing);
        }

        protected override async Task OnInitializedAsync()
        {
            InputTimer = new System.Timers.Timer(INPUT_TIMEOUT);
            InputTimer.Elapsed += LoadSearchedUsers;
            // Without this the timer would keep firing every 300 ms; as a one-shot it fires once
            // per Start.
            InputTimer.AutoReset = false;
            // The first tick runs about 300 ms after init; with no filter yet it only clears the
            // suggestion list.
            InputTimer.Start();

            // Re-applies the default assignee whenever the store's element changes, not only for
            // the parameter value.
            ElementSelector.Select(state => state.Element, selectedValueChanged: e => ElementChanged(e));

            // Applies the assignee for the Element passed in as a parameter right away, before any
            // store change.
            await ElementChanged(Element);

            await base.OnInitializedAsync();
        }

        private async Task DeleteAssignee()
        {
            SelectedUser = null;
            FilterValue = string.Empty;
            InputValue = string.Empty;
            AssignedToPossibleUsers.Clear();

            // An empty string tells the parent there is no assignee, which differs from Guid.Empty
            // used for non-user entries.
            await OnAssignedToChanged.InvokeAsync(string.Empty);
            StateHasChanged();
        }

        private async Task ElementChanged(UiElement element)
        {
            this.Element = element;

            if (element?.Author != null)
            {
                SelectedUser = element.Author;
            }
            else
            {
                Evvitor.App.Navigator.Models.Configuration.Contact userConfiguration = null;

                // The cached contact is used only when both name and email are present; otherwise
                // the configuration is fetched.
                if (GlobalState.Value?.Configuration?.Contact?.Name != null &&
                    GlobalState.Value?.Configuration?.Contact?.Email != null)
                {
                    userConfiguration = GlobalState.Value.Configuration.Contact;
                }
                else
                {
                    // Fetches the configuration for the current company and storage when global
                    // state has no complete contact.
                    var configurationResult = await NavigatorApi.GetConfiguration(GlobalState.Value.CurrentCompany.Id, GlobalState.Value.UserInfo.CurrentStorage.Id);
                    if (configurationResult.IsSuccessStatusCode && configurationResult.Content != null)
                    {
                        userConfiguration = configurationResult.Content.Contact;
                    }
                }

                // Also rejects whitespace-only values, which the null checks above let through.
                if (userConfiguration != null && !string.IsNullOrWhiteSpace(userConfiguration.Name) && !string.IsNullOrWhiteSpace(userConfiguration.Email))
                {
                    // A configured contact has no user account, so its id is Guid.Empty.
                    SelectedUser = new UserRef() { Name = userConfiguration.Name, Email = userConfiguration.Email, UserId = Guid.Empty };
                }
                else if (!FeatureService.IsActivated("request_mail_from_navigator"))
                {
                    // Contact configuration has not been set
                    SelectedUser = new UserRef() { Name = Localizer["ActionModal_Not_Set_Contact_Setting"], Email = string.Empty, UserId = Guid.Empty };
                }
                else
                {
                    SelectedUser = new UserRef() { Name = "Fachstelle QM", Email = string.Empty, UserId = Guid.Empty };
                }
            }

            // An author reports its own id, while a contact or fallback entry reports
            // "00000000-0000-0000-0000-000000000000".
            await OnAssignedToChanged.InvokeAsync(SelectedUser.UserId.ToString());
        }

        /// <summary>
        /// Runs on a timer thread, so each change to the list goes through InvokeAsync.
        /// </summary>
        private async void LoadSearchedUsers(object? source, ElapsedEventArgs e)
        {
            await InvokeAsync(() => AssignedToPossibleUsers.Clear());
            // Captures the term so that later keystrokes cannot change what this request is
            // compared with when it returns.
            var searchTerm = InputValue;

            if (!string.IsNullOrWhiteSpace(FilterValue) && FilterValue.Length >= MIN_SEARCH_CHARS)
            {
                // When TryCreate returns false, no request is sent and the list stays cleared.
                if (searchTerm != string.Empty && EvvitorUsersSearchOptions.TryCreate(GlobalState.Value.CurrentCompany.Id, GlobalState.Value.UserInfo.CurrentStorage.Id, GlobalState.Value.CurrentCulture.LCID, searchTerm, out var options))
                {
                    var response = await SearchApi.GetUsersSearchResultAsync(options);
                    if (response.IsSuccessStatusCode && response.Content?.Values != null)
                    {
                        // When Name is null it is built from the parts: FirstName "Ann" with a
                        // null LastName gives "Ann" after Trim.
                        List<UserRef> users = response.Content.Values
                            .ConvertAll(x => new UserRef
                            {
                                Email = x.Document.Email,
                                Name = x.Document.Name ?? $"{x.Document.FirstName} {x.Document.LastName}".Trim(),
                                UserId = x.Document.Id
                            });

                        // Also offer the support team entry when it matches the search term
                        if ("Support Team".Contains(searchTerm, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // The match ignores case, so both "sup" and "TEAM" add this entry,
                            // with Guid.Empty as its id.
                            var supportUser = new UserRef()
                            {
                                Name = "Support Team",
                                UserId = Guid.Empty
                            };
                            users.Add(supportUser);
                        }

                        // Applied on the renderer's dispatcher, and only while the input still
                        // holds the term this request searched for, so an older response is dropped.
                        await InvokeAsync(() =>
                        {
                            if (searchTerm != InputValue)
                            {
                                return;
                            }

                            AssignedToPossibleUsers.Clear();
                            AssignedToPossibleUsers.AddRange(users);
                            StateHasChanged();
                        });
                    }
                    else
                    {
                        // Reached when the request fails or returns no values, and the list stays
                        // empty.
                        Log.Warning("No users that containing the Search term {InputValue} has been found. Reason: {Reason}. Message: {Message}", InputValue, response.ReasonPhrase, response.RequestMessage);
                    }
                }
            }
        }


        private void OnInput(ChangeEventArgs args)
        {
            InputValue = (string)args.Value;
            FilterValue = (string)args.Value;

            // Stopping before starting restarts the full 300 ms countdown, so the search waits
            // until typing pauses.
            InputTimer.Stop();
            InputTimer.Start();
        }

        private async Task SelectUser(UserRef user)
        {
            SelectedUser = user;

            // The parent receives the chosen user's id, which is Guid.Empty for the support entry.
            await this.OnAssignedToChanged.InvokeAsync(SelectedUser.UserId.ToString());
            StateHasChanged();
        }
    }
}
