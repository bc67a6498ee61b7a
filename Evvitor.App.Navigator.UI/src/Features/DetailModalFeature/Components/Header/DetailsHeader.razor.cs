/*
 * Renders the modal header: previous/next buttons and a close button, a dropdown for picking an
 * element, a "position of total" counter with an info bar, and the subscribe/request/chat buttons.
 * The current position is recomputed on every render by finding SelectedElement's ElementId in
 * AvailableElements. Paging hands the neighbouring element to OnElementSelected and changes
 * nothing locally. The subscription and action handlers dispatch Fluxor actions that fill and show
 * the other modal, then invoke OnClose.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Buttons;


namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Header;

[Authorize]
public class DetailsHeader : ComponentBase
{
    [Parameter]
    [EditorRequired]
    public ImmutableList<IDetailElement> AvailableElements { get; init; } = ImmutableList<IDetailElement>.Empty;

    /// <summary>
    /// With three elements and the current index at 2, 2 &gt;= 2 disables Next. When the selected
    /// element is missing, the index is -1, so Next stays enabled if there are two or more
    /// elements, but GoToNext ignores the click.
    /// </summary>
    private bool IsNextDisabled => AvailableElements.Count <= 1 ||
                                   GetCurrentIndex() >= AvailableElements.Count - 1;

    /// <summary>
    /// Index &lt;= 0 also covers -1, so Previous is disabled when the selected element is not in
    /// the list.
    /// </summary>
    private bool IsPreviousDisabled => AvailableElements.Count <= 1 || GetCurrentIndex() <= 0;

    [Parameter][EditorRequired] public EventCallback OnClose { get; init; }

    [Parameter][EditorRequired] public EventCallback<IDetailElement> OnElementSelected { get; init; }

    [Parameter][EditorRequired] public IFullDetailElement? SelectedElement { get; init; }

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<Resources.SharedResources> Localizer { get; set; } =
        null!;

    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Returns -1 when no element matches. The lambda dereferences SelectedElement for each list
    /// item, so SelectedElement must be non-null whenever AvailableElements is non-empty.
    /// </summary>
    private int GetCurrentIndex()
    {
        return AvailableElements.FindIndex(e => e.ElementId == SelectedElement!.ElementId);
    }

    private int GetTotalElementsCount()
    {
        return AvailableElements.Count;
    }

    /// <summary>
    /// One-based position for display: index 0 shows 1, and an element missing from the list shows
    /// 0.
    /// </summary>
    private int GetUiIndex()
    {
        return GetCurrentIndex() + 1;
    }

    /// <summary>
    /// With three elements and the current index at 1, newIndex is 2 and the third element is sent.
    /// At index 2, newIndex 3 returns without any callback.
    /// </summary>
    private void GoToNext()
    {
        var currentIndex = GetCurrentIndex();

        if (currentIndex == -1 || currentIndex >= AvailableElements.Count)
        {
            return;
        }

        var newIndex = currentIndex + 1;
        if (newIndex >= AvailableElements.Count) return;
        // The returned task is not awaited, so this method returns before the parent's handler
        // finishes.
        _ = OnElementSelected.InvokeAsync(AvailableElements[newIndex]);
    }

    private void GoToPrevious()
    {
        var currentIndex = GetCurrentIndex();

        if (currentIndex == -1 || currentIndex >= AvailableElements.Count)
        {
            return;
        }

        // At index 0, newIndex is -1 and the method returns without a callback.
        var newIndex = currentIndex - 1;

        if (newIndex < 0) return;

        _ = OnElementSelected.InvokeAsync(AvailableElements[newIndex]);
    }

    /// <summary>
    /// The element is set before the action modal is made visible, then this modal is closed. A
    /// null SelectedElement passes null as the element.
    /// </summary>
    private async Task OpenActionModal()
    {
        Dispatcher.Dispatch(new SetActionModalElementAction(SelectedElement?.ToUiElement()));
        Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
        await OnClose.InvokeAsync();
    }

    /// <summary>
    /// Requires a non-null SelectedElement. ContainerId is converted with ToString, and TypeName
    /// maps to ConsolidatedTypeName.
    /// </summary>
    private async Task OpenSubscriptionModal()
    {
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
        {
            ContainerId = SelectedElement!.ContainerId.ToString()!,
            Name = SelectedElement.Name,
            Type = SelectedElement.Type,
            ConsolidatedTypeName = SelectedElement.TypeName
        }));
        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
        await OnClose.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center justify-between mb-2");
        builder.OpenComponent<PreviousNextButtons>(2);
        builder.AddComponentParameter(3, "OnNextClicked", EventCallback.Factory.Create(this, GoToNext));
        builder.AddComponentParameter(4, "OnPreviousClicked", EventCallback.Factory.Create(this, GoToPrevious));
        builder.AddComponentParameter(5, "IsNextDisabled", IsNextDisabled);
        builder.AddComponentParameter(6, "IsPreviousDisabled", IsPreviousDisabled);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n    ");
        builder.OpenElement(8, "button");
        builder.AddAttribute(9, "data-id", "detailmodal-close");
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "class",
            "flex-shrink-0 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300 hover:bg-trueGray-100");
        builder.AddMarkupContent(13, "<i class=\"fas fa-times text-trueGray-400\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(14, "\r\n");

        builder.OpenComponent<DetailsHeaderElementDropdown>(15);
        builder.AddComponentParameter(16, "SelectedElement", SelectedElement);
        // Passed as IImmutableList<IDetailElement> rather than the concrete ImmutableList type.
        builder.AddComponentParameter(17, "AvailableElements", (IImmutableList<IDetailElement>)AvailableElements);
        // Wraps OnElementSelected, so a dropdown pick reaches the same parent handler as the
        // previous/next buttons.
        builder.AddComponentParameter(18, "OnElementSelected",
            EventCallback.Factory.Create<IDetailElement>(this, OnElementSelected));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\r\n");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "items-center justify-between");
        builder.OpenElement(22, "span");
        builder.AddAttribute(23, "class", "float-left mr-4 text-xs text-trueGray-500");
        // The resource format receives the one-based position and the total; for example, the
        // second of five elements passes 2 and 5.
        builder.AddContent(24,
            (string)Localizer["DetailsHeader_ElementCounter", GetUiIndex(), GetTotalElementsCount()]);
        builder.CloseElement();
        builder.AddMarkupContent(25, "\r\n    ");
        builder.OpenComponent<DetailsHeaderElementInfobar>(26);
        builder.AddComponentParameter(27, "SelectedElement", SelectedElement);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(28, "\r\n");

        // Both modal buttons are enabled from the element type alone through NavigationService. A
        // null element passes a null type.
        var elementType = SelectedElement?.Type;
        builder.OpenComponent<DetailsHeaderButtons>(29);
        builder.AddComponentParameter(30, nameof(DetailsHeaderButtons.EnableActionModal),
            NavigationService.CanNavigateToRequestModal(elementType));
        builder.AddComponentParameter(31, nameof(DetailsHeaderButtons.OnOpenActionModal),
            EventCallback.Factory.Create(this, OpenActionModal));
        builder.AddComponentParameter(32, nameof(DetailsHeaderButtons.EnableSubscriptionModal),
            NavigationService.CanNavigateToSubscriptionModal(elementType));
        builder.AddComponentParameter(33, nameof(DetailsHeaderButtons.OnOpenSubscriptionModal),
            EventCallback.Factory.Create(this, OpenSubscriptionModal));
        builder.CloseComponent();
    }
}
