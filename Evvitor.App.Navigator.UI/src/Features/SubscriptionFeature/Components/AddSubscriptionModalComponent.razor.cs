/*
 * Renders a modal that lets the user pick static subscriber groups for the current subscription
 * element and save them. A Fluxor visibility action drives it: opening resets the lists and then
 * loads every group page by page, plus the ids already linked to the element. The loaded groups
 * are split into unused ones, shown in a dropdown, and used ones, shown as tags. Picking a group
 * only moves its id into the used list. Save sends every used group for the element and then
 * dispatches the close action.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.Subscriptions.Api;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class AddSubscriptionModalComponent : ComponentBase, IDisposable
{
    /// <summary>
    /// First page number and page size for the group requests; GetSubscriptionGroups keeps
    /// requesting pages of PAGE_SIZE until TotalCount is covered.
    /// </summary>
    private const int PAGE = 1;
    private const int PAGE_SIZE = 20;

    [Inject]
    public ISubscriptionService SubscriptionService { get; set; }

    [Inject]
    private IActionSubscriber ActionSubscriber { get; init; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private IState<GlobalState> GlobalState { get; init; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }


    [Inject]
    private IState<SubscriptionState> SubscriptionState { get; init; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }


    /// <summary>
    /// Read from the global state on every access, so each request uses whichever company is
    /// current at call time.
    /// </summary>
    private string CompanyId => GlobalState.Value.CurrentCompany.CompanyShortName;
    private SubscriptionElement Element => SubscriptionState.Value.Element;
    private bool IsVisible => SubscriptionState.Value.IsVisible;

    /// <summary>
    /// Starts empty, so a render before the first load shows no groups rather than failing.
    /// </summary>
    private IEnumerable<SubscriptionGroup> SubscriptionGroups { get; set; } =
        ImmutableList<SubscriptionGroup>.Empty;

    private string TenantId => GlobalState.Value.TenantId;

    /// <summary>
    /// Groups are split by comparing the string form of each Id against UsedGroupIds. An id in
    /// UsedGroupIds with no matching loaded group is never shown and is never saved.
    /// </summary>
    private IEnumerable<SubscriptionGroup> UnusedSubscriptionGroups =>
        SubscriptionGroups.Where(x => !UsedGroupIds.Contains(x.Id.ToString()));

    private IEnumerable<SubscriptionGroup> UsedSubscriptionGroups =>
        SubscriptionGroups.Where(x => UsedGroupIds.Contains(x.Id.ToString()));

    /// <summary>
    /// Holds the ids the server reports as already linked to the element plus any the user picks;
    /// this list is what SaveSubscriptions sends.
    /// </summary>
    private ImmutableList<string> UsedGroupIds { get; set; } = ImmutableList<string>.Empty;

    protected override async Task OnInitializedAsync()
    {
        // Both lists are cleared and re-rendered before any fetch, so an open or close never
        // briefly shows groups from the previous element. Data is only fetched when the action
        // opens the modal. StateHasChanged is called by hand because this handler runs from a
        // dispatched action rather than a Blazor UI event.
        ActionSubscriber.SubscribeToAction<SetAddSubscriptionModalVisibilityAction>(this,
            async action =>
            {
                SubscriptionGroups = ImmutableList<SubscriptionGroup>.Empty;
                UsedGroupIds = ImmutableList<string>.Empty;
                StateHasChanged();
                if (action.IsVisible)
                {
                    await GetUsedSubscriptionGroups(Element?.ContainerId);
                    StateHasChanged();
                }
            });
        // Covers the case where an element is already in the state when the component is first
        // initialized, before any visibility action arrives.
        await GetUsedSubscriptionGroups(Element?.ContainerId);
    }

    /// <summary>
    /// Only updates local state; on the next render the group leaves the dropdown and appears as a
    /// tag. Nothing reaches the server until Save.
    /// </summary>
    private void AddGroup(SubscriptionGroup group) { UsedGroupIds = UsedGroupIds.Add(group.Id.ToString()); }

    /// <summary>
    /// Builds one page request for static groups the user subscribes to, sorted ascending and
    /// localized to the current UI culture name.
    /// </summary>
    private GetSubscriptionGroupsRequest GetRequest(int page, int pageSize)
    {
        return new GetSubscriptionGroupsRequest
        {
            GetSubscriptionGroupsRequestDto = new GetSubscriptionGroupsRequest.GetSubscriptionGroupsDto
            {
                CultureName = System.Globalization.CultureInfo.CurrentCulture.Name,
                Paging = new Paging { Page = page, PageSize = pageSize },
                SubscriptionGroupFilter =
                    new SubscriptionGroupFilter(SubscriptionGroupOwnership.Subscriber, SubscriptionGroupType.Static),
                SubscriptionGroupsSortOrder = Evvitor.App.Navigator.Models.SortOrder.Ascending
            },
            CompanyId = CompanyId,
            TenantId = TenantId
        };
    }
    /// <summary>
    /// Worked example with TotalCount 45: page 1 is fetched, 45 &gt; 20 fetches page 2, 45 &gt; 40
    /// fetches page 3, and 45 &gt; 60 stops, giving three requests. With TotalCount 20 only one
    /// request is made. A null first response yields an empty list.
    /// </summary>
    private async Task<ImmutableList<SubscriptionGroup>> GetSubscriptionGroups()
    {
        var subscriptionGroups = new List<SubscriptionGroup>();
        var request = GetRequest(PAGE, PAGE_SIZE);
        var subscriptionGroupsView = await SubscriptionService.GetSubscriptionGroups(request);
        if (subscriptionGroupsView is null)
        {
            return ImmutableList<SubscriptionGroup>.Empty;
        }

        subscriptionGroups.AddRange(subscriptionGroupsView.Values);
        var page = PAGE;
        // Uses the TotalCount from the latest response, so the loop's end follows the count the
        // server reports on each page.
        while (subscriptionGroupsView.TotalCount > page * PAGE_SIZE)
        {
            page++;
            request = GetRequest(page, PAGE_SIZE);
            subscriptionGroupsView = await SubscriptionService.GetSubscriptionGroups(request);
            subscriptionGroups.AddRange(subscriptionGroupsView.Values);
        }

        return subscriptionGroups.ToImmutableList();
    }

    private async Task GetUsedSubscriptionGroups(string elementId)
    {
        // With no element id, the method returns and leaves both lists as they were, which after
        // the visibility handler means empty.
        if (string.IsNullOrWhiteSpace(elementId))
        {
            return;
        }

        var subscribedGroups = await GetSubscriptionGroups();
        // This is a deferred Select over the fetched list, so each enumeration builds fresh
        // objects carrying only Id and Titles. That is harmless because used and unused groups are
        // matched by id string, not by reference.
        SubscriptionGroups = subscribedGroups
            .Select(x => new SubscriptionGroup()
            {
                Id = x.Id,
                Titles = x.Titles
            });
        var usedGroupIds = await SubscriptionService.GetSubscriptionGroupsForSubscription(CompanyId, TenantId,
            System.Globalization.CultureInfo.CurrentCulture.Name, elementId);
        // A null reply is treated as no groups linked yet.
        UsedGroupIds = usedGroupIds ?? ImmutableList<string>.Empty;
    }

    public void Dispose()
    {
        // Removes every action subscription held for this component, so the subscriber no longer
        // calls back into a disposed instance.
        ActionSubscriber.UnsubscribeFromAllActions(this);
    }

    private void OnClose()
    {
        // Dispatches the same action this component subscribes to, so closing also triggers the
        // handler that clears both lists.
        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(false));
    }

    private async Task OnSave()
    {
        // The save is awaited before closing. If SaveSubscriptions throws, OnClose is not reached
        // and the modal stays open.
        await SaveSubscriptions();
        OnClose();
    }

    private async Task SaveSubscriptions()
    {
        // Sends a single element id together with every used group, including groups that were
        // already linked when the modal opened. ContainerId and each group id must parse as a
        // Guid, or Guid.Parse throws.
        var request = new AddSubscriptionsRequest
        {
            AddSubscriptionsRequestDto = new AddSubscriptionsRequest.AddSubscriptionsDto
            {
                ElementIds = new List<Guid> { Guid.Parse(Element.ContainerId) }.ToImmutableList(),
                SubscriptionGroupIds = UsedSubscriptionGroups.Select(x => Guid.Parse(x.Id.ToString()))
                    .ToImmutableList()
            },
            CompanyId = CompanyId,
            TenantId = TenantId
        };

        await SubscriptionService.AddSubscription(request);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While hidden, nothing is rendered. While visible, Element is dereferenced directly for
        // its name and type.
        if (!IsVisible)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");
        builder.AddMarkupContent(5, "<div class=\"fixed z-[9] inset-0 bg-black bg-opacity-25 transition-opacity\"></div>\r\n    ");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "fixed z-10 inset-0");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class",
            "flex items-start justify-center h-screen p-4 pt-20 text-center overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class",
            "relative bg-white rounded-lg px-4 pt-5 pb-4 text-left shadow-xl transform transition-all w-full sm:max-w-lg md:max-w-2xl sm:p-6");

        // Header with title, element type and close button
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex items-start justify-between");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "flex flex-col");
        builder.OpenElement(16, "label");
        builder.AddAttribute(17, "class", "text-sm text-trueGray-500 font-medium");
        builder.AddContent(18, Localizer["UserSubscriptionsGroupComponent_AddSubscription"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(19, "\r\n                        ");
        builder.OpenElement(20, "h3");
        builder.AddAttribute(21, "class", "text-lg font-bold text-trueGray-800");
        builder.AddAttribute(22, "id", "modal-title");
        builder.AddContent(23, Element.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n                    ");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "flex items-center gap-1");
        builder.OpenComponent<Tag>(27);
        builder.AddComponentParameter(28, "Title", Element.ConsolidatedTypeName);
        builder.AddComponentParameter(29, "HoverTitle", Element.ConsolidatedTypeName);
        builder.AddComponentParameter(30, "TypeId", Element.Type);
        builder.CloseComponent();
        builder.AddMarkupContent(31, "\r\n                        ");
        builder.OpenElement(32, "button");
        builder.AddAttribute(33, "type", "button");
        builder.AddAttribute(34, "class",
            "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
        builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
        builder.AddMarkupContent(36, "<i class=\"fas fa-fw fa-xmark translate-y-[1px]\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(37,
            "\r\n\r\n                <div class=\"mt-2 h-px bg-trueGray-100 -mx-4 sm:-mx-6\"></div>\r\n                ");

        // Group selection
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "mt-4");
        builder.OpenComponent<Dropdown>(40);
        builder.AddComponentParameter(41, "HideOnClick", true);
        // The toggle is a static button with a localized label; the Dropdown component decides
        // when Content is shown, and HideOnClick is set to true.
        builder.AddAttribute(42, "Toggle", (RenderFragment)(toggleBuilder =>
        {
            toggleBuilder.OpenElement(43, "button");
            toggleBuilder.AddAttribute(44, "type", "button");
            toggleBuilder.AddAttribute(45, "class",
                "overflow-hidden pl-3 pr-10 py-1.5 text-left bg-white relative w-full border border-trueGray-300 rounded shadow-sm cursor-default focus:outline-none focus-within:ring-1 focus-within:ring-trueGray-400 focus-within:border-trueGray-400 sm:text-sm");
            toggleBuilder.OpenElement(46, "span");
            toggleBuilder.AddAttribute(47, "class", "text-sm");
            toggleBuilder.AddContent(48, Localizer["UserSubscriptionsGroupComponent_SelectStaticGroup"].Value);
            toggleBuilder.CloseElement();
            toggleBuilder.AddMarkupContent(49, "\r\n                                ");
            toggleBuilder.AddMarkupContent(50,
                "<span class=\"absolute inset-y-0 right-0 flex items-center pr-3 pointer-events-none text-trueGray-500\"><i class=\"fas fa-chevron-down\"></i></span>");
            toggleBuilder.CloseElement();
        }));
        builder.AddAttribute(51, "Content", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(52, "ul");
            contentBuilder.AddAttribute(53, "class",
                "w-full max-w-[250px] sm:max-w-sm max-h-80 overflow-y-auto overscroll-contain text-xs");
            // Lists only groups not yet used. Each item captures its own group, so a click adds
            // exactly that group.
            foreach (var group in UnusedSubscriptionGroups)
            {
                contentBuilder.OpenElement(54, "li");
                contentBuilder.OpenElement(55, "a");
                contentBuilder.AddAttribute(56, "class", "block px-4 py-2 hover:bg-trueGray-100 truncate cursor-pointer");
                contentBuilder.AddAttribute(57, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => AddGroup(group)));
                contentBuilder.AddContent(58, group.GetTitleForCurrentLanguage(null));
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
            }

            contentBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(59, "\r\n                        ");
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "flex flex-wrap gap-1 mt-2");
        // Used groups are shown as grey tags with no remove control, so a pick can only be undone
        // by cancelling, which discards the unsaved selection.
        foreach (var usedGroup in UsedSubscriptionGroups)
        {
            builder.OpenComponent<Tag>(62);
            builder.AddComponentParameter(63, "Title", usedGroup.GetTitleForCurrentLanguage(null));
            builder.AddComponentParameter(64, "Color", "trueGray");
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(65, "\r\n\r\n                    ");

        // Footer with save and cancel buttons
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "mt-6 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");
        builder.OpenElement(68, "button");
        builder.AddAttribute(69, "type", "button");
        builder.AddAttribute(70, "class", "btn btn--blue w-full sm:w-auto sm:col-start-2 sm:justify-self-end");
        // A lambda is used so the EventCallback awaits the Task returned by OnSave.
        builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSave()));
        builder.AddContent(72, Localizer["UserSubscriptionsGroupComponent_Save"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(73, "\r\n                        ");
        builder.OpenElement(74, "div");
        builder.AddAttribute(75, "class", "flex items-center gap-1 mt-1 sm:mt-0 sm:col-start-1 sm:justify-self-start");
        builder.OpenElement(76, "button");
        builder.AddAttribute(77, "type", "button");
        builder.AddAttribute(78, "class", "btn btn--white w-full sm:w-auto");
        builder.AddAttribute(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
        builder.AddContent(80, Localizer["UserSubscriptionsGroupComponent_Cancel"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
