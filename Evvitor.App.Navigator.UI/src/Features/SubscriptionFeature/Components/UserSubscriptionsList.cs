/*
 * Shows one page of a subscription group's subscriptions, together with paging and the modals for
 * editing or deleting the group and for deleting a single subscription. The parent owns nearly all
 * of the state through parameters and receives user actions through callbacks; this component
 * keeps only the delete-subscription dialog's open flag and the id chosen for deletion. A row's
 * delete request opens a confirmation dialog, and on confirm that stored id goes to the parent.
 * While loading it renders five skeleton cards in place of the rows, and at most one modal is
 * rendered at a time.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class UserSubscriptionsList : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// These are handed to the group edit modal as its Languages.
    /// </summary>
    [Parameter]
    public Dictionary<string, string> AllLanguages { get; set; } = new Dictionary<string, string>();

    [Parameter]
    public EventCallback CloseDeleteGroupModal { get; init; }

    [Parameter]
    public EventCallback CloseEditGroupModal { get; init; }

    /// <summary>
    /// Pages start at 1; this value is passed to the pager as is, and page changes go back to the
    /// parent rather than updating it here.
    /// </summary>
    [Parameter]
    public int CurrentPage { get; set; } = 1;

    [Parameter]
    public ImmutableArray<UiElement> FilterElements { get; init; } = ImmutableArray<UiElement>.Empty;

    [Parameter]
    public bool IsDeleteGroupModalOpen { get; init; }
   
    [Parameter]
    public bool IsEditGroupModalOpen { get; init; }

    [Parameter]
    public bool IsLoadingOwners { get; init; }

    [Parameter]
    public bool IsLoadingSubscriptions { get; init; }

    [Parameter]
    public EventCallback<string> OnDeleteSubscription { get; set; }

    [Parameter]
    public EventCallback OnDeleteSubscriptionGroup { get; set; }

    [Parameter]
    public EventCallback<string> OnNavigateToSubscription { get; init; }

    [Parameter]
    public EventCallback<int> OnPageChanged { get; init; }

    [Parameter]
    public EventCallback OnShowGroupOwners { get; init; }

    [Parameter]
    public EventCallback<(SubscriptionGroup, SubscriptionGroupUserChanges)> OnUpdateSubscriptionGroup { get; init; }

    /// <summary>
    /// This is the divisor in PageCount, so it needs to be positive for the page count to mean
    /// anything.
    /// </summary>
    [Parameter]
    public int PageSize { get; init; }

    [Parameter]
    public SubscriptionGroup SelectedGroup { get; init; } = new SubscriptionGroup();

    [Parameter]
    public ImmutableList<SubscriptionElement> SelectedGroupSubscriptions { get; init; } = ImmutableList<SubscriptionElement>.Empty;

    /// <summary>
    /// This is the total across all pages, not the size of the current list; it drives both the
    /// pager's element count and PageCount.
    /// </summary>
    [Parameter]
    public int SelectedGroupSubscriptionsCount { get; init; }

    [Parameter]
    public string SelectedGroupTitle { get; init; }

    [Parameter]
    public bool SubscriptionsDeletable { get; init; }

    /// <summary>
    /// This is toggled open by RequestConfirmation and toggled closed by the dialog's close or
    /// confirm.
    /// </summary>
    private bool IsDeleteSubscriptionModalOpen { get; set; }

    /// <summary>
    /// This holds the container id chosen for deletion; it is cleared after a confirmed delete.
    /// </summary>
    private string SelectedSubscriptionId { get; set; } = string.Empty;

    /// <summary>
    /// Rounds up and floors at one: for example, 23 items with a page size of 10 gives 2.3, so 3
    /// pages, and 0 items gives 0, raised to 1.
    /// </summary>
    private int PageCount => Math.Max(1, (int)Math.Ceiling((float)SelectedGroupSubscriptionsCount / PageSize));

    /// <summary>
    /// The detail modal gets the clicked id plus the whole current page converted to detail
    /// elements, so it can move between neighbours; an empty Guid opens nothing.
    /// </summary>
    private void OpenDetailsModal(Guid elementId)
    {
        if (elementId == Guid.Empty)
        {
            return;
        }

        Dispatcher.Dispatch(new OpenDetailModalAction(elementId, SelectedGroupSubscriptions.ConvertAll(s => s.ToDetailElement())));
    }

    /// <summary>
    /// The parent callback is started without being awaited and already holds the id, so closing
    /// the dialog and clearing the id does not affect what the parent receives.
    /// </summary>
    private void DeleteSubscription()
    {
        OnDeleteSubscription.InvokeAsync(SelectedSubscriptionId);
        ToggleConfirmationDialog();
        SelectedSubscriptionId = string.Empty;
    }

    private async Task GotoSpecificPage(int page)
    {
        await OnPageChanged.InvokeAsync(page);
    }

    /// <summary>
    /// When the id equals the group's own id it is not stored, but the dialog still opens with
    /// whatever id was held before, which is empty after a completed delete, and then the name
    /// lookup shows none.
    /// </summary>
    private void RequestConfirmation(string elementId)
    {
        // The id of the group cannot be deleted here
        if (SelectedGroup.Id.ToString() != elementId)
        {
            SelectedSubscriptionId = elementId;
        }

        ToggleConfirmationDialog();
    }

    private void ToggleConfirmationDialog()
    {
        IsDeleteSubscriptionModalOpen = !IsDeleteSubscriptionModalOpen;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The branches are exclusive, so group editing takes priority over deleting the group,
        // which takes priority over deleting a subscription.
        if (IsEditGroupModalOpen)
        {
            __builder.OpenComponent<GroupModalComponent>(0);
            __builder.AddComponentParameter(1, "Languages", AllLanguages);
            __builder.AddComponentParameter(2, "Group", SelectedGroup);
            __builder.AddComponentParameter(3, "OnSubmit", EventCallback.Factory.Create<(SubscriptionGroup, SubscriptionGroupUserChanges)>(this, OnUpdateSubscriptionGroup));
            __builder.AddComponentParameter(4, "OnClose", EventCallback.Factory.Create(this, CloseEditGroupModal));
            __builder.AddComponentParameter(5, "FilterElements", FilterElements);
            __builder.AddComponentParameter(6, "GroupType", SelectedGroup.Type);
            __builder.CloseComponent();
        }
        else if (IsDeleteGroupModalOpen)
        {
            __builder.OpenComponent<ConfirmationModal>(7);
            __builder.AddComponentParameter(8, "ConfirmationMessage", Localizer["GroupModalComponent_DeleteMessage"].Value);
            __builder.AddComponentParameter(9, "ConfirmButtonText", Localizer["GroupModalComponent_Delete"].Value);
            __builder.AddComponentParameter(10, "ElementName", SelectedGroupTitle);
            __builder.AddComponentParameter(11, "Heading", Localizer["GroupModalComponent_DeleteGroup"].Value);
            __builder.AddComponentParameter(12, "OnClose", EventCallback.Factory.Create(this, CloseDeleteGroupModal));
            __builder.AddComponentParameter(13, "OnConfirmed", EventCallback.Factory.Create(this, OnDeleteSubscriptionGroup));
            __builder.CloseComponent();
        }
        else if (IsDeleteSubscriptionModalOpen)
        {
            __builder.OpenComponent<ConfirmationModal>(14);
            __builder.AddComponentParameter(15, "ConfirmButtonText", Localizer["DeleteSubscription_ConfirmationDialog_ConfirmButton"].Value);
            __builder.AddComponentParameter(16, "ConfirmationMessage", Localizer["DeleteSubscription_ConfirmationDialog_Message"].Value);
            // The name is looked up on the current page by ContainerId; if no row matches, the
            // modal gets a null name.
            __builder.AddComponentParameter(17, "ElementName", SelectedGroupSubscriptions.Find(s => s.ContainerId == SelectedSubscriptionId)?.Name);
            __builder.AddComponentParameter(18, "Heading", Localizer["DeleteSubscription_ConfirmationDialog_Heading"].Value);
            __builder.AddComponentParameter(19, "OnClose", EventCallback.Factory.Create(this, ToggleConfirmationDialog));
            __builder.AddComponentParameter(20, "OnConfirmed", EventCallback.Factory.Create(this, DeleteSubscription));
            __builder.CloseComponent();
        }

        __builder.OpenElement(21, "div");
        __builder.AddAttribute(22, "class", "sy-actions-list mb-8");
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "class", "grid gap-1");

        // The loading flag wins over any list that is present, showing five fixed placeholders
        // with the same sequence number in a loop.
        if (IsLoadingSubscriptions)
        {
            for (int i = 0; i < 5; i++)
            {
                __builder.OpenComponent<UserSubscriptionListLoadingCard>(25);
                __builder.CloseComponent();
            }
        }
        else if (SelectedGroupSubscriptions != null)
        {
            foreach (SubscriptionElement subscription in SelectedGroupSubscriptions)
            {
                __builder.OpenComponent<UserSubscriptionElementComponent>(26);
                __builder.AddComponentParameter(27, "ShowDeleteOption", SubscriptionsDeletable);
                __builder.AddComponentParameter(28, "Subscription", subscription);
                // Deleting a row goes through RequestConfirmation first, so the parent only hears
                // about it after the user confirms.
                __builder.AddComponentParameter(29, "DeleteSubscription", EventCallback.Factory.Create<string>(this, RequestConfirmation));
                __builder.AddComponentParameter(30, "OnNavigateToSubscription", EventCallback.Factory.Create<string>(this, OnNavigateToSubscription));
                __builder.AddComponentParameter(31, "OnOpenDetailsModal", EventCallback.Factory.Create<Guid>(this, OpenDetailsModal));
                __builder.CloseComponent();
            }
        }

        __builder.CloseElement();
        __builder.AddMarkupContent(32, "\r\n    ");
        __builder.OpenComponent<PagingComponent>(33);
        // The count is widened to long because that is the type the pager's ElementCount takes.
        __builder.AddComponentParameter(34, "ElementCount", (long)SelectedGroupSubscriptionsCount);
        __builder.AddComponentParameter(35, "CurrentPage", CurrentPage);
        __builder.AddComponentParameter(36, "PageSize", PageSize);
        __builder.AddComponentParameter(37, "PageCount", PageCount);
        __builder.AddComponentParameter(38, "OnChangePage", EventCallback.Factory.Create<int>(this, GotoSpecificPage));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
