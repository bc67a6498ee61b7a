/*
 * Renders the header for one subscription group in a Blazor page, authorized users only, with the
 * group and its counts supplied by the parent through parameters. The owners, delete and edit
 * actions are passed back to the parent as event callbacks. The icon CSS and type label both come
 * from the group's owned, shared and invited flags in the same order, so the icon and the text
 * agree.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.Base.Components.ToolTip.Popper;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public partial class SubscriptionHeader : ComponentBase
{
    #region Private properties

    [Inject]
    private IDateService DateService { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;

    #endregion

    #region Public properties

    [Parameter]
    public SubscriptionGroup SelectedGroup { get; init; } = new SubscriptionGroup();

    [Parameter]
    public bool IsLoadingOwners { get; init; }

    [Parameter]
    public EventCallback OnShowGroupOwners { get; init; }

    [Parameter]
    public EventCallback OpenDeleteGroupModal { get; init; }

    [Parameter]
    public EventCallback OpenEditGroupModal { get; init; }

    [Parameter]
    public int SelectedGroupSubscriptionsCount { get; init; }

    [Parameter]
    public string SelectedGroupTitle { get; init; }

    #endregion

    #region Private string properties

    /// <summary>
    /// Recomputed on every read, so each render reflects the current SelectedGroup parameter.
    /// </summary>
    private string IconCss { get => DetermineGroupIconCss(); }

    #endregion

    #region Methods

    /// <summary>
    /// Produces "address?subject=" followed by the localized subject prefix and then the group
    /// title, with no separator added between them.
    /// </summary>
    private string ConcatMailTo(string mailAdress) => $"{mailAdress}?subject={Localizer["UserSubscriptionsList_ToggleOwners_MailTo_Subject"]}{SelectedGroupTitle}";

    private string DetermineGroupIconCss()
    {
        // Gives an empty string when the group is null or its Id renders as empty text.
        if (string.IsNullOrEmpty(SelectedGroup?.Id.ToString()))
            return string.Empty;

        // Ownership is checked before invitation, so a group flagged both owned and invited gets
        // the owned icon; IsShared only matters for owned groups.
        if (SelectedGroup.IsOwned)
        {
            if (SelectedGroup.IsShared)
                return $"fak text-trueGray-500 fa-evvitor-folder-shared-with-others";
            else
                return $"fa-solid fa-folder text-trueGray-500";
        }

        if (SelectedGroup.IsInvited)
            return $"fak text-trueGray-500 fa-evvitor-folder-shared";

        return string.Empty;
    }

    private string GetIconGroupTypeContent()
    {
        // Unlike the icon method, this only checks for a null group and does not look at Id.
        if (SelectedGroup == null)
            return string.Empty;

        if (SelectedGroup.IsOwned)
        {
            if (SelectedGroup.IsShared)
                return Localizer["UserSubscriptionList_SharedByMe"];
            else
                return Localizer["UserSubscriptionList_MyGroup"];
        }

        if (SelectedGroup.IsInvited)
            return Localizer["UserSubscriptionList_SharedWithMe"];

        return string.Empty;
    }

    #endregion
}
