using System.Linq.Expressions;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.Lists;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[Authorize]
public partial class AccessInformationTab : ComponentBase
{
    /// <summary>
    /// Gets or sets the elements.
    /// </summary>
    [Parameter]
    public IEnumerable<UiElement> Elements { get; set; } = new List<UiElement>();

    /// <summary>
    /// Determines, if the component is loading.
    /// </summary>
    [Parameter]
    public bool IsLoading { get; set; } = false;

    /// <summary>
    /// Occurs when the action modal should be opened.
    /// </summary>
    [Parameter]
    public EventCallback<UiElement> OnOpenActionModal { get; init; }

    /// <summary>
    /// Gets or sets the date service.
    /// </summary>
    [Inject]
    private IDateService DateService { get; set; } = default!;

    /// <summary>
    /// Gets or sets the favorite service.
    /// </summary>
    [Inject]
    private IFavoriteService FavoriteService { get; init; } = default!;

    /// <summary>
    /// Gets or sets the feature service.
    /// </summary>
    [Inject]
    private IFeatureService FeatureService { get; init; } = default!;

    /// <summary>
    /// Gets or sets the hierarchy modal element.
    /// </summary>
    private UiElement? HierarchyModalElement { get; set; } = null;

    /// <summary>
    /// Gets or sets a value indicating whether the hierarchy modal is open.
    /// </summary>
    private bool IsHierarchyModalOpen { get; set; } = false;

    /// <summary>
    /// Gets or sets the localization service.
    /// </summary>
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    /// <summary>
    /// Gets or sets the navigation manager.
    /// </summary>
    [Inject]
    private NavigationManager NavigationManager { get; init; } = default!;

    /// <summary>
    /// Gets or sets the navigation service.
    /// </summary>
    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    /// <summary>
    /// Gets or sets the state dispatcher.
    /// </summary>
    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;

    /// <summary>
    /// Gets the types of changes for a UI element as a string.
    /// </summary>
    /// <param name="element">The UI element.</param>
    /// <returns>The types of changes as a string.</returns>
    private static string GetTypeOfChanges(UiElement element)
    {
        // Multiple change types are joined with a comma and no space. An empty collection gives an
        // empty string, so the cell stays blank.
        return string.Join(',', element.TypeOfChange);
    }

    /// <summary>
    /// Closes the hierarchy modal.
    /// </summary>
    private void CloseHierarchyModal()
    {
        IsHierarchyModalOpen = false;
    }

    /// <summary>
    /// Handles the click event for an item.
    /// </summary>
    /// <param name="id">The ID of the item.</param>
    private async Task OnClickItem(string id)
    {
        // Guid.Parse throws a FormatException on an id that is not a GUID, so the id must come
        // from a version history entry. The match is made on any version of an element, not on its
        // current ElementId.
        var uiElement = Elements.FirstOrDefault(a => a.VersionHistory.Any(x => x.ElementId == Guid.Parse(id)));

        // No element in the list owns that version, so there is nothing to navigate to and the
        // click is ignored.
        if (uiElement is null)
        {
            return;
        }

        await NavigationService.NavigateToElement(uiElement);
    }

    /// <summary>
    /// Navigates to the specified URL.
    /// </summary>
    /// <param name="url">The URL to navigate to.</param>
    private async Task OnNavigateToUrl(string url)
    {
        // Blank or empty viewer link URLs are skipped instead of being opened.
        if (string.IsNullOrWhiteSpace(url) is true)
        {
            return;
        }

        await NavigationService.NavigateToExternal(url, true);
    }

    /// <summary>
    /// Opens the detail modal for a specific element.
    /// </summary>
    /// <param name="elementId">The ID of the element.</param>
    private void OpenDetailModal(Guid elementId)
    {
        // The detail modal gets the whole list, converted to detail elements, along with the
        // chosen id. The list is snapshotted at click time, so later changes to Elements do not
        // reach an open modal.
        Dispatcher.Dispatch(new OpenDetailModalAction(elementId, [.. Elements.Select(e => e.ToDetailElement())], null, null));
    }

    /// <summary>
    /// Opens the hierarchy modal for a specific UI element.
    /// </summary>
    /// <param name="element">The UI element.</param>
    private void OpenHierarchyModal(UiElement element)
    {
        // The element is set before the flag because the markup only renders the hierarchy modal
        // while the flag is true. It then reads this element.
        HierarchyModalElement = element;
        IsHierarchyModalOpen = true;
    }

    /// <summary>
    /// Opens the subscription modal for a specific UI element.
    /// </summary>
    private void OpenSubscriptionModal(UiElement element)
    {
        // The subscription element is placed in the store first, so it is already set when the
        // modal is shown by the next dispatch.
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement()
        {
            ContainerId = element.ContainerId.ToString() ?? string.Empty,
            Name = element.Name,
            Type = element.Type,
            ConsolidatedTypeName = element.ConsolidatedTypeName
        }));

        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
    }

    /// <summary>
    /// Tries to get the color and state information of a UI element.
    /// </summary>
    /// <param name="element">The UI element.</param>
    /// <param name="color">The color of the UI element.</param>
    /// <param name="stateInfo">The state information of the UI element.</param>
    /// <returns>True if the color and state information were successfully retrieved; otherwise, false.</returns>
    private bool TryGetState(UiElement element, out string? color, out string? stateInfo)
    {
        color = null;
        stateInfo = null;

        // A missing or blank state name means no tag is shown, and both out values stay null.
        if (string.IsNullOrWhiteSpace(element.StateName))
        {
            return false;
        }

        // Every element with a state gets the same gray tag, whatever its release state is.
        color = "gray";

        // A null result means there is no release date to show. The state name then appears
        // without the date in parentheses.
        var releasedOn = DateService.ToStorageTime(element.ReleasedOn);

        // The "d" format prints the short date pattern of the current culture, for example
        // "Released (03/14/2024)" under en-US.
        stateInfo = releasedOn == null ? $"{element.StateName}" : $"{element.StateName} ({releasedOn:d})";

        return true;
    }
}
