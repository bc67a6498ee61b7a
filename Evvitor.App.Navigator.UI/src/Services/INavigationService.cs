/*
 * Navigation contract for the navigator UI: current and base URIs, tenant and company lookups,
 * query parameter reading, and one method per destination page, some synchronous and some
 * asynchronous. Boolean checks per element type cover journal, request and subscription
 * navigation.
 */
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Models;

namespace Evvitor.App.Navigator.UI.Services;

public interface INavigationService
{
    string BaseUri { get; }
    string Uri { get; }

    bool CanNavigateToJournal(string elementType);

    bool CanNavigateToRequestModal(string elementType);

    bool CanNavigateToSubscriptionModal(string elementType);

    string GetCompanyShortName();

    /// <summary>
    /// May return null.
    /// </summary>
    string? GetTenantId(bool forceCheckUri = false);

    void NavigateTo(string uri, bool forceLoad = false, bool replace = false);

    Task NavigateToActionCenter();

    Task NavigateToActivities();
    Task NavigateToBusinessManagerPersonalSettings();

    void NavigateToCockpitGraphic(Guid versionId, string selectedShapeId = "");

    void NavigateToProcessJourney(Guid versionId, bool keepDetailModalOpen = false);

    void NavigateToEditorGraphic(Guid versionId, bool keepDetailModalOpen = false);

    Task NavigateToElement(INavigationElement element);

    void NavigateToExplore();

    Task NavigateToExternal(string uri, bool newTab = true);

    void NavigateToGraphic(Guid versionId, Guid? taskId = null, string layoutType = "",
        string selectedShapeId = "", bool keepDetailModalOpen = false);

    void NavigateToHelp(Guid elementId);

    void NavigateToHome();

    void NavigateToInsight();

    void NavigateToJournal(Guid elementId);

    /// <summary>
    /// Returns the journal address as a string instead of navigating, for the same element id that
    /// NavigateToJournal takes.
    /// </summary>
    string GetJournalUrl(Guid elementId);

    void NavigateToNotFound();

    void NavigateToAccessDenied();

    void NavigateToOrchestration(Guid versionId);

    void NavigateToCockpit2(Guid versionId, string selectedShapeId = "");

    void NavigateToCockpit3(Guid versionId, string selectedShapeId = "");

    void NavigateToCockpit(Guid versionId, string selectedShapeId = "");

    void NavigateToOrchestrationGraphic(Guid versionId, string selectedShapeId = "");

    void NavigateToSearch(Dictionary<string, string>? queryParams = null, SearchParameters? searchParams = null);

    void NavigateToSubscriptions();

    void NavigateToSettings();

    /// <summary>
    /// Returns nullable search parameters of the same type that NavigateToSearch accepts.
    /// </summary>
    SearchParameters? PopLastSearchParameters();

    Task SetLocation(string uri);

    /// <summary>
    /// Returns a Uri object, unlike the string-based BaseUri and Uri properties.
    /// </summary>
    Uri ToAbsoluteUri(string relativeUri);

    /// <summary>
    /// Try pattern: the bool result reports whether the key was found, and the value is returned
    /// through the out parameter, which may be null.
    /// </summary>
    bool TryGetQueryParameter(string key, out string? value);
    Task NavigateToLink(string link);
}
