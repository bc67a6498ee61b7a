/*
 * Renders the navigation actions for the selected journal element in two forms. Below the 2xl
 * breakpoint they appear as a dropdown menu, and from 2xl upward as a row of buttons; CSS classes
 * decide which form is visible. Both forms offer the same four actions: open the graphic, manage
 * subscriptions, open the action/request modal, and open details. The subscription action either
 * dispatches Fluxor actions to show an in-app modal or opens an external page, depending on a
 * feature flag. Whether most actions are enabled is decided by the navigation service checking the
 * selected element's type, while the graphic action depends on the cascaded parent element.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

[Authorize]
public class DetailsNavigationComponent : ComponentBase
{
    /// <summary>
    /// Shared Tailwind class strings: the Menu ones style the dropdown list items, and
    /// SubscriptionButtonCss is used by both branches of the wide-screen subscription button.
    /// </summary>
    private const string MenuItemCss = "block hover:bg-trueGray-100 hover:text-trueGray-600";
    private const string MenuButtonCss = "px-4 py-2 text-left flex items-center gap-1 truncate w-full disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none";
    private const string SubscriptionButtonCss = "btn btn--white !text-sm w-full 2xl:w-auto disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none";
    /// <summary>
    /// Feature key checked on every render to choose between the Fluxor-driven subscription modal
    /// and the ExternalContentButton fallback.
    /// </summary>
    private const string SubscriptionFeatureName = "navigator-enablesubscriptionservice";

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] IFavoriteService FavoriteService { get; init; } = null!;
    [Inject] IFeatureService FeatureService { get; init; } = null!;
    /// <summary>
    /// Falls back to a new empty element when no cascading value named "Element" is supplied, so
    /// GetIsGraphicButtonDisabled can still read its Type.
    /// </summary>
    [CascadingParameter(Name = "Element")] public JournalElement ParentElement { get; set; } = new JournalElement();
    [Parameter] public EventCallback<UiElement> OnOpenActionModal { get; init; }
    [Parameter] public EventCallback<Guid> OnOpenDetailsModal { get; init; }
    /// <summary>
    /// The element whose actions are offered; its Type drives the enable checks and the choice
    /// between the details-modal and journal buttons.
    /// </summary>
    [Parameter] public JournalElement SelectedElement { get; init; } = new JournalElement();
    [Parameter] public Guid ParentElementId { get; init; }
    /// <summary>
    /// Yields Guid.Empty when SelectedElement is null, so the navigation calls, the favorite URL
    /// and OnOpenDetailsModal still get a Guid instead of dereferencing null.
    /// </summary>
    private Guid SelectedElementId => SelectedElement?.ElementId ?? Guid.Empty;

    /// <summary>
    /// Only the exact, case-sensitive strings "task" and "globalTask" return true; null or any
    /// other type makes both layouts render the journal-navigation button instead of the
    /// details-modal button.
    /// </summary>
    private static bool ShowDetailsButton(string? elementType)
    {
        return elementType is "task" or "globalTask";
    }


    /// <summary>
    /// Reads the cascaded parent's type, not the selected element's: when the parent is an
    /// architecture type, the graphic button is disabled in both layouts.
    /// </summary>
    private bool GetIsGraphicButtonDisabled()
    {
        return Constants.IsArchitectureType(ParentElement.Type);
    }

    /// <summary>
    /// Open the Subscriptions-Modal.
    /// </summary>
    private void OpenSubscriptionModal(IHasFullInformation element)
    {
        // Copies the fields the subscription modal needs into a SubscriptionElement, converting
        // the container id to a string, and dispatches it to the Fluxor store.
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement
        {
            ContainerId = element.ContainerId.ToString(),
            Name = element.Name,
            Type = element.Type,
            ConsolidatedTypeName = element.ConsolidatedTypeName
        }));
        // Visibility is switched on only after the element has been dispatched, so the store
        // receives the target element before the show-modal action.
        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
    }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diffing uses to match frames between
    /// renders. The numbering continues across RenderDropdownToggle (7–15) and
    /// RenderDropdownContent (17–78), so a new frame should get its own constant rather than a
    /// renumbering of existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Compact dropdown for smaller screens
        builder.OpenElement(0, "div");
        // Hidden from the 2xl breakpoint upward, which is exactly where the button row below
        // becomes visible, so only one layout shows at a time.
        builder.AddAttribute(1, "class", "2xl:hidden");
        builder.OpenComponent<Dropdown>(2);
        builder.AddComponentParameter(3, "Placement", TooltipPlacement.BottomEnd);
        builder.AddComponentParameter(4, "HideOnClick", true);
        builder.AddComponentParameter(5, "WrapperClasses", "overflow-hidden");
        // Toggle and Content are passed as render fragments; Dropdown invokes them when it
        // renders, using the sequence numbers inside those two methods.
        builder.AddAttribute(6, "Toggle", (RenderFragment)RenderDropdownToggle);
        builder.AddAttribute(16, "Content", (RenderFragment)RenderDropdownContent);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(79, "\r\n");

        // Button row for wide screens
        builder.OpenElement(80, "div");
        // "hidden 2xl:flex" makes this row the wide-screen counterpart of the dropdown above; at
        // that width md:flex-row lays the buttons out in a row.
        builder.AddAttribute(81, "class", "flex-shrink-0 flex-col gap-1 md:flex-row hidden 2xl:flex");

        builder.OpenElement(82, "button");
        builder.AddAttribute(83, "data-id", "NavigateToGraphicButton");
        // A bool value lets Blazor omit the disabled attribute entirely when false, so the button
        // is disabled only for an architecture-type parent.
        builder.AddAttribute(84, "disabled", GetIsGraphicButtonDisabled());
        builder.AddAttribute(85, "class", "btn btn--white w-full 2xl:w-auto disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none");
        builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // Wide-screen variant: passes null as the second argument and the selected id
            // lowercased as the fourth. The dropdown's graphic item instead passes the id as the
            // second argument and leaves the fourth empty; both start from ParentElementId.
            NavigationService.NavigateToGraphic(ParentElementId, null, "", SelectedElementId.ToString().ToLower(), false);
        }));
        builder.AddMarkupContent(87, "<i class=\"fak fa-lg fa-evvitor-subprocess\"></i>\r\n        ");
        builder.OpenElement(88, "span");
        builder.AddContent(89, Localizer["Journal_Button_Graphic"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // With the feature on, an ordinary button opens the subscription modal through Fluxor.
        // With it off, an ExternalContentButton opens the favorite service's add-element URL in
        // modal dialog mode. RenderDropdownContent repeats the same switch.
        if (FeatureService.IsActivated(SubscriptionFeatureName))
        {
            builder.OpenElement(90, "button");
            builder.AddAttribute(91, "data-id", "NavigateToGraphicButton");
            builder.AddAttribute(92, "class", SubscriptionButtonCss);
            // Enabled only when the navigation service accepts the selected element's type; a null
            // SelectedElement passes a null type to that check.
            builder.AddAttribute(93, "disabled", !NavigationService.CanNavigateToSubscriptionModal(SelectedElement?.Type));
            builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // OpenSubscriptionModal reads ContainerId, Name, Type and ConsolidatedTypeName
                // from the element it is given, so it expects a non-null selection.
                OpenSubscriptionModal(SelectedElement);
            }));
            builder.AddMarkupContent(95, "<i class=\"fas fa-fw fa-lg fa-eye\"></i>\r\n            ");
            builder.OpenElement(96, "span");
            builder.AddContent(97, Localizer["Journal_Button_Subscriptions"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<ExternalContentButton>(98);
            builder.AddComponentParameter(99, "DialogMode", DialogContentMode.Modal);
            builder.AddComponentParameter(100, "IconSize", IconSize.Small);
            builder.AddComponentParameter(101, "Icon", "fas fa-fw fa-lg fa-eye");
            builder.AddComponentParameter(102, "Css", SubscriptionButtonCss);
            builder.AddComponentParameter(103, "SpanCss", "text-sm");
            builder.AddComponentParameter(104, "Text", Localizer["Journal_Button_Subscriptions"].Value);
            // When nothing is selected, the URL is requested for Guid.Empty.
            builder.AddComponentParameter(105, "ExternalUri", FavoriteService.GetAddElementUrl(SelectedElementId));
            // In this branch, enablement goes through the component's IsEnabled parameter rather
            // than an HTML disabled attribute.
            builder.AddComponentParameter(106, "IsEnabled", NavigationService.CanNavigateToSubscriptionModal(SelectedElement?.Type));
            builder.CloseComponent();
        }

        builder.OpenElement(107, "button");
        builder.AddAttribute(108, "data-id", "NavigateToRequestsButton");
        builder.AddAttribute(109, "class", "disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none btn btn--white w-full 2xl:w-auto");
        builder.AddAttribute(110, "disabled", !NavigationService.CanNavigateToRequestModal(SelectedElement?.Type));
        // Raises OnOpenActionModal with the selection converted by ToUiElement, or with null when
        // no element is selected; the parent component handles opening the modal.
        builder.AddAttribute(111, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOpenActionModal.InvokeAsync(SelectedElement?.ToUiElement())));
        builder.AddMarkupContent(112, "<i class=\"fas fa-fw fa-lg fa-message-pen\"></i>");
        builder.OpenElement(113, "span");
        builder.AddContent(114, Localizer["Journal_Button_Actions"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // The type decides the last button: tasks open a details modal in place, and every other
        // type navigates to the element's journal.
        if (ShowDetailsButton(SelectedElement?.Type))
        {
            builder.OpenElement(115, "button");
            builder.AddAttribute(116, "data-id", "ShowDetailsButton");
            builder.AddAttribute(117, "class", "btn btn--dark w-full 2xl:w-auto disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none");
            // This variant sets no disabled attribute, so it is always clickable; it hands only
            // the id to the parent through OnOpenDetailsModal.
            builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOpenDetailsModal.InvokeAsync(SelectedElementId)));
            builder.OpenElement(119, "span");
            builder.AddContent(120, Localizer["Journal_Button_OpenDetails"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(121, "button");
            builder.AddAttribute(122, "data-id", "NavigateToJournalButton");
            builder.AddAttribute(123, "class", "disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none btn btn--dark w-full 2xl:w-auto");
            // Disabled when the navigation service rejects the selected type for journal
            // navigation.
            builder.AddAttribute(124, "disabled", !NavigationService.CanNavigateToJournal(SelectedElement?.Type));
            builder.AddAttribute(125, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                NavigationService.NavigateToJournal(SelectedElementId);
            }));
            builder.OpenElement(126, "span");
            builder.AddContent(127, Localizer["Journal_Button_OpenDetails"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the wide-screen row div opened with sequence 80.
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the dropdown trigger: an ellipsis icon wrapped in a PopperTooltip that shows the
    /// localized options hint.
    /// </summary>
    private void RenderDropdownToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(7, "button");
        builder.AddAttribute(8, "type", "button");
        builder.AddAttribute(9, "class", "flex-shrink-0 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300 hover:bg-trueGray-100");
        builder.OpenComponent<PopperTooltip>(10);
        builder.AddComponentParameter(11, "ForceShow", true);
        builder.AddAttribute(12, "Reference", (RenderFragment)(reference =>
            reference.AddMarkupContent(13, "<i class=\"fas fa-ellipsis-v text-trueGray-500\"></i>")));
        builder.AddAttribute(14, "ToolTip", (RenderFragment)(tooltip =>
            tooltip.AddContent(15, Localizer["DetailsSelectorComponent_ShowOptions"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the dropdown's item list. It mirrors the wide-screen buttons one per li, in the same
    /// order and with the same enable rules, but uses the MenuItemCss and MenuButtonCss styling; a
    /// change to one layout usually needs the same change here.
    /// </summary>
    private void RenderDropdownContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(17, "ul");
        builder.AddAttribute(18, "class", "text-trueGray-500 text-sm font-medium");

        builder.OpenElement(19, "li");
        builder.AddAttribute(20, "class", MenuItemCss);
        builder.OpenElement(21, "button");
        builder.AddAttribute(22, "data-id", "NavigateToGraphicButton");
        builder.AddAttribute(23, "class", MenuButtonCss);
        builder.AddAttribute(24, "disabled", GetIsGraphicButtonDisabled());
        builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // Dropdown variant of graphic navigation: the selected id goes in the second argument
            // and the fourth is empty, unlike the wide-screen button.
            NavigationService.NavigateToGraphic(ParentElementId, SelectedElementId, "", "", false);
        }));
        builder.AddMarkupContent(26, "<i class=\"fak fa-lg fa-evvitor-subprocess\"></i>\r\n                        ");
        builder.OpenElement(27, "span");
        builder.AddContent(28, Localizer["Journal_Button_Graphic"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Same feature-flag switch as in BuildRenderTree, but each branch is wrapped in its own
        // li, so the list keeps one item per action.
        if (FeatureService.IsActivated(SubscriptionFeatureName))
        {
            builder.OpenElement(29, "li");
            builder.AddAttribute(30, "class", MenuItemCss);
            builder.OpenElement(31, "button");
            builder.AddAttribute(32, "data-id", "NavigateToGraphicButton");
            builder.AddAttribute(33, "class", MenuButtonCss);
            builder.AddAttribute(34, "disabled", !NavigationService.CanNavigateToSubscriptionModal(SelectedElement?.Type));
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                OpenSubscriptionModal(SelectedElement);
            }));
            builder.AddMarkupContent(36, "<i class=\"fas fa-fw fa-lg fa-eye\"></i>\r\n                            ");
            builder.OpenElement(37, "span");
            builder.AddContent(38, Localizer["Journal_Button_Subscriptions"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(39, "li");
            builder.AddAttribute(40, "class", MenuItemCss);
            builder.OpenComponent<ExternalContentButton>(41);
            builder.AddComponentParameter(42, "DialogMode", DialogContentMode.Modal);
            builder.AddComponentParameter(43, "IconSize", IconSize.Small);
            builder.AddComponentParameter(44, "Icon", "fas fa-fw fa-lg fa-eye");
            // The fallback button gets the menu button classes here instead of
            // SubscriptionButtonCss, so it matches the other list items.
            builder.AddComponentParameter(45, "Css", MenuButtonCss);
            builder.AddComponentParameter(46, "SpanCss", "text-sm");
            builder.AddComponentParameter(47, "Text", Localizer["Journal_Button_Subscriptions"].Value);
            builder.AddComponentParameter(48, "ExternalUri", FavoriteService.GetAddElementUrl(SelectedElementId));
            builder.AddComponentParameter(49, "IsEnabled", NavigationService.CanNavigateToSubscriptionModal(SelectedElement?.Type));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(50, "li");
        builder.AddAttribute(51, "class", MenuItemCss);
        builder.OpenElement(52, "button");
        builder.AddAttribute(53, "data-id", "NavigateToRequestsButton");
        builder.AddAttribute(54, "class", MenuButtonCss);
        builder.AddAttribute(55, "disabled", !NavigationService.CanNavigateToRequestModal(SelectedElement?.Type));
        // Same callback as the wide-screen actions button: ToUiElement of the selection, or null
        // when nothing is selected.
        builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOpenActionModal.InvokeAsync(SelectedElement?.ToUiElement())));
        builder.AddMarkupContent(57, "<i class=\"fas fa-fw fa-lg fa-message-pen\"></i>\r\n                        ");
        builder.OpenElement(58, "span");
        builder.AddContent(59, Localizer["Journal_Button_Actions"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Same type test as the wide-screen row. Here both branches show the info icon, and only
        // the journal item can be disabled.
        if (ShowDetailsButton(SelectedElement?.Type))
        {
            builder.OpenElement(60, "li");
            builder.AddAttribute(61, "class", MenuItemCss);
            builder.OpenElement(62, "button");
            builder.AddAttribute(63, "data-id", "ShowDetailsButton");
            builder.AddAttribute(64, "class", MenuButtonCss);
            builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOpenDetailsModal.InvokeAsync(SelectedElementId)));
            builder.AddMarkupContent(66, "<i class=\"fas fa-fw fa-lg fa-circle-info\"></i>\r\n                            ");
            builder.OpenElement(67, "span");
            builder.AddContent(68, Localizer["Journal_Button_OpenDetails"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(69, "li");
            builder.AddAttribute(70, "class", MenuItemCss);
            builder.OpenElement(71, "button");
            builder.AddAttribute(72, "data-id", "NavigateToJournalButton");
            builder.AddAttribute(73, "class", MenuButtonCss);
            builder.AddAttribute(74, "disabled", !NavigationService.CanNavigateToJournal(SelectedElement?.Type));
            builder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                NavigationService.NavigateToJournal(SelectedElementId);
            }));
            builder.AddMarkupContent(76, "<i class=\"fas fa-fw fa-lg fa-circle-info\"></i>\r\n                            ");
            builder.OpenElement(77, "span");
            builder.AddContent(78, Localizer["Journal_Button_OpenDetails"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the ul. Every OpenElement in this method is paired with a CloseElement, which the
        // builder needs to produce a well-formed tree.
        builder.CloseElement();
    }
}
