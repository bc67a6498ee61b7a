/*
 * Code-behind for an authorized Blazor component that shows one UiElement as a list row. It builds
 * the version and change texts from the element, its VersionHistory parameter and the date
 * service. It opens the action and subscription modals by dispatching Fluxor actions, and asks the
 * parent to open details or version history through callbacks. ModalOpen is a local flag that the
 * open and close methods toggle.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components.Lists;
using Evvitor.Base.Components.ToolTip;
using Evvitor.App.Navigator.UI.Extensions;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public partial class List : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private IFavoriteService FavoriteService { get; init; } = null!;
    [Inject] private IFeatureService FeatureService { get; init; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter] public UiElement Element { get; init; }
    
    [Parameter] public bool ModalOpen { get; set; }

    [Parameter] public EventCallback<Guid> OnOpenDetailsModal { get; init; }
    
    [Parameter] public EventCallback<string?> OnOpenVersionHistoryDropdown { get; init; }
    
    [Parameter] public ImmutableList<VersionHistoryItem> VersionHistory { get; init; }  = ImmutableList<VersionHistoryItem>.Empty;
    
    [Parameter] public bool ShowReleasedOnInfo { get; set; }
    
    /// <summary>
    /// Rebuilt on every read from the VersionHistory parameter, not from Element.VersionHistory,
    /// with the keys and values as ValidFromUtils returns them.
    /// </summary>
    private ImmutableDictionary<string,string> CurrentVersionHistoryInfoTexts =>
        ValidFromUtils
            .GetListItemVersionDropdownSelectionTexts(VersionHistory, DateService)
            .ToImmutableDictionary();

    private bool ShowTypeOfChanges => Element.TypeOfChange.Length > 0;
    
    /// <summary>
    /// Visibility follows Element.VersionHistory, while the dropdown texts come from the separate
    /// VersionHistory parameter.
    /// </summary>
    private bool ShowVersionDropdown => Element.VersionHistory.Any();

    private void CloseModal()
    {
        ModalOpen = false;
    }

    private string GetTypeOfChanges()
    {
        // Joins with a bare comma, so ["Added", "Removed"] gives "Added,Removed".
        return string.Join(',', Element.TypeOfChange);
    }

    private string GetVersionInfoText()
    {
        // ShowReleasedOnInfo swaps the valid-from description for the released-on date text.
        if (!ShowReleasedOnInfo)
        {
            return ValidFromUtils
                .GetElementValidFromDescriptionText(Element.ValidFrom, DateService);
        }

        return ValidFromUtils.GetElementReleasedOnDescriptionText(Element.ReleasedOn, DateService);
    }
    
    
    private async Task OnNavigateToUrl(string? url)
    {
        // A null, empty or whitespace URL does nothing.
        if (!string.IsNullOrWhiteSpace(url))
        {
            await NavigationService.NavigateToExternal(url,true);
        }
    }

    private void OpenActionModal(UiElement element)
    {
        // The element is set only when non-null, but the visibility action is dispatched either
        // way, and then the local modal flag is cleared.
        if (element != null)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(element));
        }

        Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));

        CloseModal();
    }
    
    /// <summary>
    /// The parent decides how to show details and gets only the element's id.
    /// </summary>
    private async Task OpenDetailModal() => await OnOpenDetailsModal.InvokeAsync(Element.ElementId);

    private void OpenModal()
    {
        ModalOpen = true;
    }

    void OpenSubscriptionModal()
    {
        // ContainerId is turned into a string for the subscription payload, which is set before
        // the add-subscription modal is made visible.
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
        {
            ContainerId = Element.ContainerId.ToString(),
            Name = Element.Name,
            Type = Element.Type,
            ConsolidatedTypeName = Element.ConsolidatedTypeName
        }));

        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
    }
}
