/*
 * Wraps the framework's NavigationManager in a second NavigationManager that the app uses for
 * routing. It builds tenant-scoped page URLs and opens outside addresses through the browser's
 * window.open. A page navigation runs through NavigateToPageInternal: it stores optional search
 * parameters for one later read, dispatches Fluxor actions that hide modals, builds
 * "company/tenant/page?query" and calls NavigateTo, which reaches NavigateToCore and is forwarded
 * to the wrapped manager. LocationChanged events from the wrapped manager are copied into this
 * instance's Uri and raised again for its own listeners. The company short name and tenant id come
 * from the global store first, else from the first and second path segments of the current Uri.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using System.Globalization;

namespace Evvitor.App.Navigator.UI.Services
{
    public sealed class NavigationService : NavigationManager, INavigationService
    {
        private readonly IDispatcher _dispatcher;
        private readonly IFeatureService _featureService;
        private readonly IState<GlobalState> _globalState;
        private readonly IJSRuntime _jSRuntime;
        /// <summary>
        /// The wrapped manager does the real navigation; this instance keeps its own Uri copy,
        /// which NavigateToCore, SetLocation and the LocationChanged handler update.
        /// </summary>
        private readonly NavigationManager _navigationManager;
        /// <summary>
        /// Overwritten on every internal page navigation (null when none is given) and cleared by
        /// PopLastSearchParameters, so parameters passed to NavigateToSearch can be read once.
        /// </summary>
        private SearchParameters _lastSearchParameters;

        public NavigationService(IJSRuntime jSRuntime,
                                 NavigationManager navigationManager,
                                 IFeatureService featureService,
                                 IDispatcher dispatcher,
                                 IState<GlobalState> globalState)
        {
            _jSRuntime = jSRuntime;
            _navigationManager = navigationManager;
            _featureService = featureService;
            _dispatcher = dispatcher;
            _globalState = globalState;

            // NavigationManager must be initialized before BaseUri or Uri can be used; copying the
            // wrapped manager's values makes both instances start at the same location.
            Initialize(_navigationManager.BaseUri, _navigationManager.Uri);
            // Keeps Uri in step with navigations this instance didn't start, such as link clicks
            // the router intercepts, and raises LocationChanged again for this instance's
            // subscribers.
            _navigationManager.LocationChanged += (sender, args) =>
            {
                Uri = args.Location;
                NotifyLocationChanged(args.IsNavigationIntercepted);
            };
        }

        string INavigationService.BaseUri => BaseUri;

        string INavigationService.Uri => Uri;

        /// <summary>
        /// Compared by IsInternalUrl; only the host is taken, so scheme, port and base path don't
        /// count.
        /// </summary>
        private string Host => new Uri(BaseUri).Host;

        /// <summary>
        /// Only absolute http or https addresses pass; relative paths and other schemes are
        /// refused.
        /// </summary>
        private static bool IsValidUrl(string url)
        {
            return System.Uri.TryCreate(url, UriKind.Absolute, out var uriResult) &&
                   (uriResult.Scheme == System.Uri.UriSchemeHttp || uriResult.Scheme == System.Uri.UriSchemeHttps);
        }

        public bool CanNavigateToJournal(string elementType)
        {
            if (string.IsNullOrWhiteSpace(elementType))
                return false;

            var globalState = _globalState.Value;
            if (globalState == null)
                return false;

            // A null Configuration makes the ?. chain yield null, and null == false is false, so
            // missing configuration blocks the journal as well; only a loaded configuration whose
            // deny list lacks the type allows it.
            return globalState.Configuration?.Navigation.JournalDenyList.Contains(elementType) == false;
        }

        /// <summary>
        /// Same rule as CanNavigateToJournal, checked against the request-modal deny list.
        /// </summary>
        public bool CanNavigateToRequestModal(string elementType)
        {
            if (string.IsNullOrWhiteSpace(elementType))
                return false;

            var globalState = _globalState.Value;
            if (globalState == null)
                return false;

            return globalState.Configuration?.Navigation.RequestModalDenyList.Contains(elementType) == false;
        }

        /// <summary>
        /// Same rule, checked against the subscription-modal deny list.
        /// </summary>
        public bool CanNavigateToSubscriptionModal(string elementType)
        {
            if (string.IsNullOrWhiteSpace(elementType))
                return false;

            var globalState = _globalState.Value;
            if (globalState == null)
                return false;

            return globalState.Configuration?.Navigation.SubscriptionModalDenyList.Contains(elementType) == false;
        }

        /// <summary>
        /// The store value wins; otherwise the path "/acme/t1/journal" has segments "/", "acme/",
        /// "t1/", "journal", so index 1 trimmed gives "acme".
        /// </summary>
        public string GetCompanyShortName()
        {
            if (!string.IsNullOrWhiteSpace(_globalState.Value?.CurrentCompany?.CompanyShortName))
                return _globalState.Value?.CurrentCompany?.CompanyShortName;

            var uri = new Uri(Uri);
            return uri.Segments.ElementAtOrDefault(1)?.Trim('/');
        }

        /// <summary>
        /// Builds the same relative URL NavigateToJournal would use, such as
        /// "acme/t1/journal/{id}", without navigating; an empty id gives null.
        /// </summary>
        public string GetJournalUrl(Guid elementId)
        {
            if (elementId == Guid.Empty)
                return null;

            return GetUrlToPageInternal($"journal/{elementId}");
        }

        public string GetTenantId(bool forceCheckUri = false)
        {
            // forceCheckUri makes tenantId empty, which skips the store and falls through to the
            // URI; otherwise the store's TenantId is preferred over the current storage id.
            var tenantId = forceCheckUri ? string.Empty : _globalState.Value?.TenantId ?? _globalState.Value?.UserInfo?.CurrentStorage?.Id;

            if (!string.IsNullOrWhiteSpace(tenantId))
                return _globalState.Value?.TenantId ?? _globalState.Value?.UserInfo?.CurrentStorage?.Id;

            // Segment index 2 is the tenant in "/company/tenant/page"; a shorter path gives null.
            var uri = new Uri(Uri);
            return uri.Segments.ElementAtOrDefault(2)?.Trim('/');
        }

        public void NavigateToAccessDenied()
        {
            NavigateToPageInternal("error/access-denied");
        }

        public async Task NavigateToActionCenter()
        {
            // Returns without navigating when the current storage has no Url.
            if (_globalState.Value.UserInfo.CurrentStorage?.Url == null)
                return;

            // The base is given exactly one trailing slash; without it, resolving a relative path
            // against the base would replace its last segment instead of appending.
            var url = new Uri(_globalState.Value.Settings?.ActionCenterServiceBaseUrl?.ToString().TrimEnd('/') + "/");
            var companyId = _globalState.Value.CurrentCompany?.Id;
            var storageId = _globalState.Value.UserInfo?.CurrentStorage?.Id;
            // Produces "{base}/{companyId}/{storageId}/actions"; a null id leaves an empty
            // segment.
            var fullUrl = new Uri(url, companyId + "/" + storageId + "/actions");

            await NavigateToExternal(fullUrl.AbsoluteUri, true);
        }

        public async Task NavigateToActivities()
        {
            if (_globalState.Value.UserInfo.CurrentStorage?.Url == null)
                return;

            var url = new Uri(_globalState.Value.UserInfo.CurrentStorage.Url.AbsoluteUri.TrimEnd('/') + "/");
            // The numeric locale id of the current culture goes into the viewer path.
            var lcid = CultureInfo.CurrentCulture.LCID;
            var fullUrl = new Uri(url, $"viewer/{lcid}/BasePlugin/Facet/Index/Feedbacks.html?view=myfeedbacks#/myfeedbacks");
            await NavigateToExternal(fullUrl.AbsoluteUri, true);
        }

        public async Task NavigateToBusinessManagerPersonalSettings()
        {
            var url = new Uri(_globalState.Value.UserInfo.CurrentStorage.Url.AbsoluteUri.TrimEnd('/') + "/");
            var lcid = CultureInfo.CurrentCulture.LCID;
            var fullUrl = new Uri(url, $"viewer/{lcid}/BasePlugin/Facet/Index/Users.html?view=scopefilterlandingpage#/scopefilterlandingpage");
            await NavigateToExternal(fullUrl.AbsoluteUri, true);
        }

        /// <summary>
        /// selectedShapeId goes into the query only when it is non-blank; the other cockpit and
        /// orchestration graphic methods follow the same rule.
        /// </summary>
        public void NavigateToCockpit(Guid versionId, string selectedShapeId = "")
        {
            var queryParams = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(selectedShapeId))
                queryParams.Add("selectedShapeId", selectedShapeId);

            NavigateToPageInternal($"cockpitJourney/{versionId}", queryParams);
        }

        public void NavigateToCockpit2(Guid versionId, string selectedShapeId = "")
        {
            var queryParams = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(selectedShapeId))
                queryParams.Add("selectedShapeId", selectedShapeId);

            NavigateToPageInternal($"cockpitJourney2/{versionId}", queryParams);
        }

        public void NavigateToCockpit3(Guid versionId, string selectedShapeId = "")
        {
            var queryParams = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(selectedShapeId))
                queryParams.Add("selectedShapeId", selectedShapeId);

            NavigateToPageInternal($"cockpitJourney3/{versionId}", queryParams);
        }

        public void NavigateToCockpitGraphic(Guid versionId, string selectedShapeId = "")
        {
            var queryParams = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(selectedShapeId))
                queryParams.Add("selectedShapeId", selectedShapeId);

            NavigateToPageInternal($"cockpitGraphic/{versionId}", queryParams);
        }

        /// <summary>
        /// keepDetailModalOpen is passed through so the detail modal and graphic cache survive the
        /// move.
        /// </summary>
        public void NavigateToEditorGraphic(Guid versionId, bool keepDetailModalOpen = false)
        {
            NavigateToPageInternal($"editorgraphic/{versionId}", keepDetailModalOpen: keepDetailModalOpen);
        }

        /// <summary>
        /// With the feature flag on, the element's own Url opens in a new tab instead of the
        /// journal page.
        /// </summary>
        public async Task NavigateToElement(Evvitor.App.Navigator.Models.INavigationElement element)
        {
            if (_featureService.IsActivated("navigator-disablejournal"))
                await NavigateToExternal(element.Url, true);
            else
                NavigateToJournal(element.ElementId);
        }

        public void NavigateToExplore()
        {
            NavigateToPageInternal("explore");
        }

        /// <summary>
        /// A blank uri leads to the not-found page instead of opening a window.
        /// </summary>
        public async Task NavigateToExternal(string uri, bool newTab = true)
        {
            if(!string.IsNullOrWhiteSpace(uri))
            {
                if(System.Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var uriResult))
                {
                    uri = uriResult.IsAbsoluteUri ? uriResult.ToString() : "https://" + uri;
                }
                // Calls window.open with target "_blank" for a new tab or "_self" for the current
                // one.
                await _jSRuntime.InvokeVoidAsync("open", uri, newTab ? "_blank" : "_self");
            }
            else
            {
                NavigateToNotFound();
            }
        }

        public void NavigateToGraphic(Guid versionId, Guid? taskId = null, string layoutType = "", string selectedShapeId = "", bool keepDetailModalOpen = false)
        {
            var queryParams = new Dictionary<string, string>();
            // GetValueOrDefault maps null to Guid.Empty, so the task parameter is added only for a
            // real id.
            if (taskId.GetValueOrDefault() != Guid.Empty)
                queryParams.Add("task", taskId.ToString());
            if (!string.IsNullOrWhiteSpace(layoutType))
                queryParams.Add("layoutType", layoutType);
            if (!string.IsNullOrWhiteSpace(selectedShapeId))
                queryParams.Add("selectedShapeId", selectedShapeId);

            NavigateToPageInternal($"graphic/{versionId}", queryParams, keepDetailModalOpen: keepDetailModalOpen);
        }

        public void NavigateToHelp(Guid elementId)
        {
            NavigateToPageInternal($"help/{elementId}");
        }

        public void NavigateToHome()
        {
            // An empty page gives just "company/tenant", because GetUrlToPageInternal trims the
            // trailing slash.
            NavigateToPageInternal(string.Empty);
        }

        public void NavigateToInsight()
        {
            NavigateToPageInternal("insight");
        }

        /// <summary>
        /// An empty id leads to the not-found page.
        /// </summary>
        public void NavigateToJournal(Guid elementId)
        {
            if (elementId != Guid.Empty)
                NavigateToPageInternal($"journal/{elementId}");
            else
                NavigateToNotFound();
        }

        /// <summary>
        /// Only absolute http or https links go anywhere; a same-host link goes through NavigateTo
        /// directly, which skips the modal-closing actions and leaves stored search parameters
        /// untouched, and any other host opens in a new tab.
        /// </summary>
        public async Task NavigateToLink(string link)
        {
            if (!IsValidUrl(link))
            {
                NavigateToNotFound();
                return;
            }
            if (System.Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out var uriResult))
            {
                link = uriResult.IsAbsoluteUri ? uriResult.ToString() : "https://" + link;
            }
            if (IsInternalUrl(link))
                NavigateTo(link);
            else
                await NavigateToExternal(link);
        }

        public void NavigateToNotFound()
        {
            NavigateToPageInternal("i/notfound");
        }

        public void NavigateToOrchestration(Guid versionId)
        {
            NavigateToPageInternal($"orchestration/{versionId}");
        }

        public void NavigateToOrchestrationGraphic(Guid versionId, string selectedShapeId = "")
        {
            var queryParams = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(selectedShapeId))
                queryParams.Add("selectedShapeId", selectedShapeId);

            NavigateToPageInternal($"orchestrationGraphic/{versionId}", queryParams);
        }

        public void NavigateToProcessJourney(Guid versionId, bool keepDetailModalOpen = false)
        {
            NavigateToPageInternal($"processJourney/{versionId}", keepDetailModalOpen: keepDetailModalOpen);
        }

        /// <summary>
        /// searchParams aren't put in the URL; they are held for PopLastSearchParameters.
        /// </summary>
        public void NavigateToSearch(Dictionary<string, string> queryParams = null, SearchParameters searchParams = null)
        {
            NavigateToPageInternal("search", queryParams, searchParams); 
        }

        public void NavigateToSettings()
        {
            NavigateToPageInternal("settings");
        }

        public void NavigateToSubscriptions()
        {
            NavigateToPageInternal("subscriptions");
        }

        /// <summary>
        /// Read-once: the first call returns the stored parameters and clears them, and a second
        /// call returns null.
        /// </summary>
        public SearchParameters PopLastSearchParameters()
        {
            var tempLastSearchParameters = _lastSearchParameters;
            _lastSearchParameters = null;

            return tempLastSearchParameters;
        }

        /// <summary>
        /// history.replaceState rewrites the address bar without router navigation or a new history
        /// entry; Uri and listeners are then updated by hand, with the intercepted flag set to
        /// true.
        /// </summary>
        public async Task SetLocation(string uri)
        {
            await _jSRuntime.InvokeVoidAsync("history.replaceState", null, string.Empty, uri);

            Uri = uri;
            NotifyLocationChanged(true);
        }

        /// <summary>
        /// Reads from this instance's Uri; several values under one key come back as one
        /// comma-joined string.
        /// </summary>
        public bool TryGetQueryParameter(string key, out string value)
        {
            var uri = ToAbsoluteUri(Uri);
            if (QueryHelpers.ParseQuery(uri.Query).TryGetValue(key, out var currentLayoutType))
            {
                value = currentLayoutType;

                return true;
            }

            value = null;

            return false;
        }

        protected override void NavigateToCore(string uri, NavigationOptions options)
        {
            // Uri is set before delegating so this instance's Uri reflects the target at once; a
            // leading slash is dropped so a relative path stays under BaseUri. A same-host address
            // outside BaseUri (another scheme or port) leaves the app and isn't taken.
            var target = ToAbsoluteUri(uri?.TrimStart('/') ?? string.Empty).ToString();
            if (target.StartsWith(BaseUri, StringComparison.Ordinal))
            {
                Uri = target;
            }

            // The original uri, leading slash included, is forwarded unchanged along with the
            // options; target only serves to update Uri.
            _navigationManager.NavigateTo(uri, options);
        }

        /// <summary>
        /// keepDetailModalOpen spares only the detail modal and graphic cache; the scope filter and
        /// the add-subscription modal are hidden on every internal navigation.
        /// </summary>
        private void DispatchNavigationActions(bool keepDetailModalOpen)
        {
            if (!keepDetailModalOpen)
            {
                _dispatcher.Dispatch(new CloseDetailsModalAction());
                _dispatcher.Dispatch(new ClearGraphicCacheAction());
            }
            _dispatcher.Dispatch(new SetScopeFilterVisibilityAction(false));
            _dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(false));
        }

        /// <summary>
        /// Example: company "acme", tenant "t1", page "journal/{id}" and {selectedShapeId: s} give
        /// "acme/t1/journal/{id}?selectedShapeId=s"; with no tenant it is
        /// "acme/journal/{id}?selectedShapeId=s".
        /// </summary>
        private string GetUrlToPageInternal(string page, Dictionary<string, string> queryParams = null)
        {
            var companyName = GetCompanyShortName();
            var tenant = GetTenantId();

            var fullUrlPath = string.IsNullOrWhiteSpace(tenant) ? companyName : companyName + "/" + tenant;
            // The leading slash is trimmed so the result resolves against BaseUri, and the
            // trailing one so an empty page leaves no dangling slash.
            var fullUrl = string.Join('/', [fullUrlPath, page]).TrimEnd('/').TrimStart('/');
            // An empty dictionary leaves the path unchanged; keys and values are URL-encoded.
            var fullUrlWithParams = QueryHelpers.AddQueryString(fullUrl, queryParams ?? []);

            return fullUrlWithParams;
        }

        /// <summary>
        /// new Uri throws on a relative string; the only caller passes a link already checked as
        /// absolute.
        /// </summary>
        private bool IsInternalUrl(string url)
        {
            var uri = new Uri(url);
            if(uri.Host.Equals(Host))
                return true;

            return false;
        }

        /// <summary>
        /// Parameters are stored and actions dispatched before navigating, so stale modals are
        /// closed by the time the new page renders; NavigateTo runs without a forced reload and
        /// pushes a history entry.
        /// </summary>
        private void NavigateToPageInternal(string page, Dictionary<string, string> queryParams = null, SearchParameters searchParams = null, bool keepDetailModalOpen = false)
        {
            _lastSearchParameters = searchParams;

            DispatchNavigationActions(keepDetailModalOpen);

            NavigateTo(GetUrlToPageInternal(page, queryParams), false, false);
        }

        /// <summary>
        /// The explicit interface members forward to the base NavigationManager implementation.
        /// </summary>
        Uri INavigationService.ToAbsoluteUri(string relativeUri)
        {
            return ToAbsoluteUri(relativeUri);
        }

        void INavigationService.NavigateTo(string uri, bool forceLoad, bool replace)
        {
            NavigateTo(uri, forceLoad, replace);
        }
    }
}
