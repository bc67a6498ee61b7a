/*
 * Card component for one UiElement. A local ModalOpen flag is set by OpenModal, cleared by
 * CloseModal and also cleared when the action modal is opened. Version-history clicks and external
 * links go through the navigation service. The shared action and subscription modals are opened by
 * dispatching Fluxor actions rather than being shown here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public partial class Card : ComponentBase
{
    [Parameter] public UiElement Element { get; init; }
    [Parameter] public bool ModalOpen { get; set; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IFavoriteService FavoriteService { get; init; }
    [Inject] private IFeatureService FeatureService { get; init; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    private void CloseModal()
    {
        ModalOpen = false;
    }

    private async Task OnClickItem(string id)
    {
        // The id is parsed with Guid.Parse, which throws a FormatException on a non-GUID string.
        // Only the first matching entry in VersionHistory is used.
        UiElement item = Element.VersionHistory.FirstOrDefault(x => x.ElementId == Guid.Parse(id));
        if (item != null)
        {
            await NavigationService.NavigateToElement(item);
        }
    }

    private async Task OnNavigateToUrl(string url)
    {
        // Null, empty or whitespace-only URLs are ignored, so no navigation happens.
        if (!string.IsNullOrWhiteSpace(url))
        {
            await NavigationService.NavigateToExternal(url, true);
        }
    }

    private void OpenActionModal(UiElement element)
    {
        if (element != null)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(element));
        }

        // Visibility is dispatched even when element is null. The local modal flag is then cleared
        // so the card's own modal closes.
        Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
        ModalOpen = false;
    }

    private void OpenModal()
    {
        ModalOpen = true;
    }

    private void OpenSubscriptionModal()
    {
        // A snapshot of the current Element is built, with ContainerId converted to a string. It
        // is dispatched before the visibility action.
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
            {
                ContainerId = Element.ContainerId.ToString(),
                Name = Element.Name,
                Type = Element.Type,
                ConsolidatedTypeName = Element.ConsolidatedTypeName,
            }));

        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
    }
}
