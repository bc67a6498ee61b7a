/*
 * Renders a table of related elements as a data grid, with columns for name, type, relation names,
 * author, responsible person, one date column and a column of row actions. Each row's actions do
 * one of four things: navigate away, open a modal, or pass the element to the parent through
 * OnOpenActionModal. The detail and subscription modals are opened by dispatching Fluxor actions.
 * The hierarchy modal is held in this component's own state and rendered above the grid while its
 * flag is set. The render tree is built by hand, and every frame uses a fixed sequence number so
 * the renderer can match frames between renders.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.Base.Components.Lists;
using System.Globalization;
using System.Linq.Expressions;
using Attachment = Evvitor.Base.Components.Lists.Attachment;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.RelationsWidget;

[Authorize]
public class RelationsTableComponent : ComponentBase
{
    /// <summary>
    /// Serves two roles. It is the grid's row source, and the whole set is also handed to the
    /// detail modal, so the modal receives every filtered element and not only the clicked one. The
    /// default is an empty sequence, so an unset parameter renders an empty grid rather than
    /// failing.
    /// </summary>
    [Parameter] public IEnumerable<IHasFullInformation> FilteredElements { get; set; } = Enumerable.Empty<JournalElement>();
    /// <summary>
    /// Raised by the request button in the action column, with the row converted by
    /// JournalExtensions.ToUiElement; the parent decides what the action modal does with it.
    /// </summary>
    [Parameter] public EventCallback<UiElement> OnOpenActionModal { get; init; }
    /// <summary>
    /// When true the date column shows ReleasedOn, otherwise ValidFrom; only one of the two columns
    /// is ever rendered.
    /// </summary>
    [Parameter] public bool ShowReleasedOnInfo { get; set; }
    [Inject] IDateService DateService { get; set; } = null!;
    [Inject] INavigationService NavigationService { get; set; } = null!;
    [Inject] IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private IFavoriteService FavoriteService { get; init; }
    /// <summary>
    /// Queried for feature flags inside every action cell on every render, so toggling a flag
    /// changes the buttons on the next render without reloading the component.
    /// </summary>
    [Inject] private IFeatureService FeatureService { get; init; }

    /// <summary>
    /// The element shown by the hierarchy modal; written only by OpenHierarchyModal and read only
    /// while IsHierarchyModalOpen is true.
    /// </summary>
    private UiElement HierarchyModalElement { get; set; }
    /// <summary>
    /// Decides whether BuildRenderTree emits the HierarchyModal component at all, so closing
    /// removes the modal from the tree instead of hiding it.
    /// </summary>
    private bool IsHierarchyModalOpen { get; set; }

    /// <summary>
    /// Passed to the modal as OnClose; because the callback is created against this component, the
    /// component re-renders afterwards and the modal frame is dropped. HierarchyModalElement is
    /// left as it was and is overwritten on the next open.
    /// </summary>
    private void CloseHierarchyModal()
    {
        IsHierarchyModalOpen = false;
    }

    /// <summary>
    /// Click handler for attachment items. Null, empty or whitespace URLs are ignored, so an
    /// attachment without a link does nothing when clicked.
    /// </summary>
    private async Task OnNavigateToUrl(string url)
    {
        if (!string.IsNullOrWhiteSpace(url))
        {
            await NavigationService.NavigateToExternal(url, true);
        }
    }

    /// <summary>
    /// Builds the detail list at click time from the current FilteredElements, converting each with
    /// ToDetailElement and collecting them into a materialized collection, so the dispatched action
    /// does not depend on later changes to the parameter.
    /// </summary>
    private void OpenDetailModal(Guid elementId)
    {
        Dispatcher.Dispatch(new OpenDetailModalAction(elementId, [.. FilteredElements.Select(e => e.ToDetailElement())]));
    }

    /// <summary>
    /// Sets the element before raising the flag so the next render already has the element to pass
    /// as the modal's Element parameter.
    /// </summary>
    private void OpenHierarchyModal(UiElement element)
    {
        HierarchyModalElement = element;
        IsHierarchyModalOpen = true;
    }

    /// <summary>
    /// Sends two actions in order: first the element to subscribe to, then the visibility flag, so
    /// the modal opens with its element already in the store. ContainerId is converted to a string
    /// for SubscriptionElement.
    /// </summary>
    private void OpenSubscriptionModal(IHasFullInformation element)
    {
        Dispatcher.Dispatch(new SetSubscriptionModalElementAction(new SubscriptionElement()
        {
            ContainerId = element.ContainerId.ToString(),
            Name = element.Name,
            Type = element.Type,
            ConsolidatedTypeName = element.ConsolidatedTypeName
        }));

        Dispatcher.Dispatch(new SetAddSubscriptionModalVisibilityAction(true));
    }

    /// <summary>
    /// Sequence numbers are literals that stay the same for the same frame on every render. Frames
    /// in mutually exclusive branches, such as the ReleasedOn and ValidFrom columns, use different
    /// numbers so the diff treats them as different frames. A new frame needs an unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The hierarchy modal is emitted before the grid and only while open; a closed modal
        // contributes no frames.
        if (IsHierarchyModalOpen)
        {
            builder.OpenComponent<HierarchyModal>(0);
            builder.AddComponentParameter(1, "Element", HierarchyModalElement);
            builder.AddComponentParameter(2, "OnClose", EventCallback.Factory.Create(this, CloseHierarchyModal));
            builder.CloseComponent();
        }

        // The grid receives the same FilteredElements instance that OpenDetailModal later reads,
        // and gives a quarter of the width to the first column.
        builder.OpenComponent<BasicDataGrid<IHasFullInformation>>(3);
        builder.AddComponentParameter(4, "Records", FilteredElements);
        builder.AddComponentParameter(5, "FirstColumnWidthRatio", 0.25);
        // Columns are declared inside ChildContent, and their order here is the order they appear
        // in the table.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(columns =>
        {
            columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(7);
            columns.AddComponentParameter(8, "Header", Localizer["Journal_Relations_Column_Name"].Value);
            // Name cell: type icon, the element name as a clickable link with a tooltip, and a
            // Details button.
            columns.AddComponentParameter(9, "CellTemplate", (RenderFragment<IHasFullInformation>)(context => cell =>
            {
                cell.OpenElement(10, "div");
                cell.AddAttribute(11, "class", "flex items-center");
                cell.OpenElement(12, "div");
                cell.AddAttribute(13, "class", "rounded w-10 h-10 overflow-hidden mr-2 flex-shrink-0");
                cell.OpenComponent<ImageIcon>(14);
                cell.AddComponentParameter(15, "HoverText", context.TypeName);
                cell.AddComponentParameter(16, "TypeId", context.Type);
                // The icon image comes from ElementUtils.GetFromImageCache for this element, using
                // the navigation service's base URI, company short name and tenant id, with a
                // requested size of 380 by 380.
                cell.AddComponentParameter(17, "ImageUrl", ElementUtils.GetFromImageCache(context, NavigationService.BaseUri, NavigationService.GetCompanyShortName(), NavigationService.GetTenantId(false), 380, 380));
                cell.AddComponentParameter(18, "BpmnTypeId", context.BpmnType);
                cell.CloseComponent();
                cell.CloseElement();
                cell.AddMarkupContent(19, "\r\n                ");
                cell.OpenComponent<PopperTooltip>(20);
                cell.AddComponentParameter(21, "ReferenceClasses", "flex truncate");
                cell.AddComponentParameter(22, "Reference", (RenderFragment)(reference =>
                {
                    reference.OpenElement(23, "span");
                    // Clicking the name navigates to the element itself. The Details button next
                    // to it opens the modal instead.
                    reference.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToElement(context)));
                    reference.AddAttribute(25, "class", "text-sm leading-tight font-bold truncate cursor-pointer");
                    reference.AddContent(26, context.Name);
                    reference.CloseElement();
                }));
                cell.AddComponentParameter(27, "ToolTip", (RenderFragment)(tooltip =>
                {
                    tooltip.AddContent(28, context.Name);
                }));
                cell.CloseComponent();
                cell.AddMarkupContent(29, "\r\n                ");
                cell.OpenElement(30, "button");
                // The element id is appended to the data-id, so each row's button carries a
                // distinct attribute value.
                cell.AddAttribute(31, "data-id", "detail-modal-button-" + context.ElementId.ToString());
                cell.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDetailModal(context.ElementId)));
                // The button has the hidden class and is shown as inline-flex only on group hover.
                cell.AddAttribute(33, "class", "btn btn--white btn--tiny ml-2 hidden group-hover:inline-flex");
                cell.AddContent(34, Localizer["Details"].Value);
                cell.CloseElement();
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(35, "\r\n    ");

            columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(36);
            columns.AddComponentParameter(37, "Header", Localizer["Journal_Relations_Column_Type"].Value);
            columns.AddComponentParameter(38, "CellTemplate", (RenderFragment<IHasFullInformation>)(context => cell =>
            {
                cell.OpenElement(39, "div");
                cell.OpenComponent<Tag>(40);
                cell.AddComponentParameter(41, "TypeId", context.Type);
                cell.AddComponentParameter(42, "Title", context.ConsolidatedTypeName);
                cell.AddComponentParameter(43, "HoverTitle", context.ConsolidatedTypeName);
                cell.AddComponentParameter(44, "ClassesOuter", "inline-flex");
                cell.CloseComponent();
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(45, "\r\n    ");

            columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(46);
            columns.AddComponentParameter(47, "Header", Localizer["Journal_Relations_Column_Relation"].Value);
            columns.AddComponentParameter(48, "CellTemplate", (RenderFragment<IHasFullInformation>)(context => cell =>
            {
                cell.OpenElement(49, "div");
                // More than one relation name gives a hover dropdown; one or none gives a single
                // tag. For names ["A", "B", "C"] the toggle shows "A" plus a "..." tag and the
                // dropdown lists A, B and C. For an empty list the single tag shows "N/A", because
                // FirstOrDefault returns null.
                if (context.RelationNames.Count > 1)
                {
                    cell.OpenComponent<Dropdown>(50);
                    cell.AddComponentParameter(51, "ToggleOnHover", true);
                    cell.AddComponentParameter(52, "Placement", TooltipPlacement.BottomStart);
                    // Offset is given as a pair of numbers, zero and five, and passed together
                    // with placement BottomStart to position the dropdown below the toggle.
                    cell.AddComponentParameter(53, "Offset", new double[] { 0d, 5d });
                    cell.AddComponentParameter(54, "WrapperClasses", "border border-trueGray-200");
                    cell.AddComponentParameter(55, "Toggle", (RenderFragment)(toggle =>
                    {
                        toggle.OpenComponent<Tag>(56);
                        toggle.AddComponentParameter(57, "TypeId", context.Type);
                        toggle.AddComponentParameter(58, "Title", context.RelationNames.FirstOrDefault() ?? "N/A");
                        toggle.AddComponentParameter(59, "ClassesOuter", "inline-flex");
                        toggle.CloseComponent();
                        toggle.AddMarkupContent(60, "\r\n                            ");
                        toggle.OpenComponent<Tag>(61);
                        toggle.AddComponentParameter(62, "TypeId", context.Type);
                        toggle.AddComponentParameter(63, "Title", "...");
                        toggle.AddComponentParameter(64, "ClassesOuter", "inline-flex");
                        toggle.CloseComponent();
                    }));
                    cell.AddComponentParameter(65, "Content", (RenderFragment)(content =>
                    {
                        content.OpenElement(66, "div");
                        content.AddAttribute(67, "class", "px-2 py-1 max-w-[250px] flex flex-wrap gap-1");
                        // Every relation name gets its own tag in the dropdown; a null entry is
                        // shown as "N/A" for both title and hover text.
                        foreach (string e in context.RelationNames)
                        {
                            content.OpenComponent<Tag>(68);
                            content.AddComponentParameter(69, "TypeId", context.Type);
                            content.AddComponentParameter(70, "Title", e ?? "N/A");
                            content.AddComponentParameter(71, "HoverTitle", e ?? "N/A");
                            content.CloseComponent();
                        }
                        content.CloseElement();
                    }));
                    cell.CloseComponent();
                }
                else
                {
                    cell.OpenComponent<Tag>(72);
                    cell.AddComponentParameter(73, "TypeId", context.Type);
                    cell.AddComponentParameter(74, "Title", context.RelationNames.FirstOrDefault() ?? "N/A");
                    cell.AddComponentParameter(75, "HoverTitle", context.RelationNames.FirstOrDefault() ?? "N/A");
                    cell.AddComponentParameter(76, "ClassesOuter", "inline-flex");
                    cell.CloseComponent();
                }
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(77, "\r\n    ");

            columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(78);
            columns.AddComponentParameter(79, "Header", Localizer["Journal_Relations_Column_Author"].Value);
            // Author and Responsible columns use a value selector expression instead of a cell
            // template, so the grid renders the Name values itself.
            columns.AddComponentParameter(80, "ValueSelector", (Expression<Func<IHasFullInformation, object>>)(x => x.Author.Name));
            columns.CloseComponent();
            columns.AddMarkupContent(81, "\r\n    ");

            columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(82);
            columns.AddComponentParameter(83, "Header", Localizer["Journal_Relations_Column_Responsible"].Value);
            columns.AddComponentParameter(84, "ValueSelector", (Expression<Func<IHasFullInformation, object>>)(x => x.Responsible.Name));
            columns.CloseComponent();

            if (ShowReleasedOnInfo)
            {
                columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(85);
                columns.AddComponentParameter(86, "Header", Localizer["Journal_Relations_Column_ReleasedOn"].Value);
                // A ReleasedOn value is passed through DateService.ToStorageTime and formatted
                // with the current culture's long date pattern; a missing value yields an empty
                // string, so the cell renders blank.
                columns.AddComponentParameter(87, "ValueSelector", (Expression<Func<IHasFullInformation, object>>)(x => x.ReleasedOn.HasValue ? DateService.ToStorageTime(x.ReleasedOn).Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern) : string.Empty));
                columns.CloseComponent();
            }
            else
            {
                columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(88);
                columns.AddComponentParameter(89, "Header", Localizer["Journal_Relations_Column_ValidFrom"].Value);
                // Same formatting as the ReleasedOn column, applied to ValidFrom; it uses its own
                // sequence numbers because it replaces the other branch.
                columns.AddComponentParameter(90, "ValueSelector", (Expression<Func<IHasFullInformation, object>>)(x => x.ValidFrom.HasValue ? DateService.ToStorageTime(x.ValidFrom).Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern) : string.Empty));
                columns.CloseComponent();
            }

            columns.OpenComponent<BasicDataGridColumn<IHasFullInformation>>(91);
            // Action column without a header: hierarchy, attachments, subscription or favorite,
            // request, and version history, laid out right-aligned in that order.
            columns.AddComponentParameter(92, "CellTemplate", (RenderFragment<IHasFullInformation>)(context => cell =>
            {
                cell.OpenElement(93, "div");
                cell.AddAttribute(94, "class", "flex items-center justify-end space-x-2");

                cell.OpenElement(95, "button");
                cell.AddAttribute(96, "type", "button");
                // The row is converted to a UiElement at click time and stored for the hierarchy
                // modal.
                cell.AddAttribute(97, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenHierarchyModal(JournalExtensions.ToUiElement(context))));
                cell.AddAttribute(98, "data-id", "button-show-hierarchy");
                cell.AddAttribute(99, "class", "group rounded-full flex items-center justify-center w-7 h-7 cursor-pointer outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400 transition-all duration-300 disabled:cursor-default disabled:opacity-25");
                // The button is disabled when RootPath has no entries. With a boolean value,
                // Blazor writes the disabled attribute only when it is true.
                cell.AddAttribute(100, "disabled", !context.RootPath.Any());
                cell.OpenComponent<PopperTooltip>(101);
                // ForceShow is set to true on each of the action buttons' tooltips.
                cell.AddComponentParameter(102, "ForceShow", true);
                cell.AddComponentParameter(103, "Reference", (RenderFragment)(reference =>
                {
                    reference.AddMarkupContent(104, "<i class=\"mt-0.5 text-trueGray-400 group-hover:text-trueGray-500 transition-all duration-300 fas fa-fw fa-list-tree\"></i>");
                }));
                cell.AddComponentParameter(105, "ToolTip", (RenderFragment)(tooltip =>
                {
                    tooltip.AddContent(106, Localizer["RelationsTableComponent_ShowHierarchy"].Value);
                }));
                cell.CloseComponent();
                cell.CloseElement();
                cell.AddMarkupContent(107, "\r\n                ");

                cell.OpenComponent<AttachmentList>(108);
                // Attachment items are built from AggregatedViewerLinks, and the URL of a clicked
                // item goes to OnNavigateToUrl.
                cell.AddComponentParameter(109, "Attachments", AttachmentExtensions.ListAttachments(context.AggregatedViewerLinks));
                cell.AddComponentParameter(110, "OnClickItem", EventCallback.Factory.Create<string>(this, OnNavigateToUrl));
                cell.CloseComponent();

                // With the subscription-service flag on, the eye button dispatches the
                // subscription modal actions. Otherwise an ExternalContentButton opens the
                // favorite-add URL in a modal dialog.
                if (FeatureService.IsActivated("navigator-enablesubscriptionservice"))
                {
                    cell.OpenElement(111, "button");
                    cell.AddAttribute(112, "type", "button");
                    cell.AddAttribute(113, "class", "group rounded-full flex items-center justify-center w-7 h-7 flex-shrink-0 cursor-pointer outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400 transition-all duration-300");
                    cell.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenSubscriptionModal(context)));
                    cell.OpenComponent<PopperTooltip>(115);
                    cell.AddComponentParameter(116, "ForceShow", true);
                    cell.AddComponentParameter(117, "Reference", (RenderFragment)(reference =>
                    {
                        reference.AddMarkupContent(118, "<i class=\"fas fa-fw fa-eye text-trueGray-400 group-hover:text-trueGray-500 transition-colors\"></i>");
                    }));
                    cell.AddComponentParameter(119, "ToolTip", (RenderFragment)(tooltip =>
                    {
                        tooltip.AddContent(120, Localizer["RelationsTableComponent_AddSubscription"].Value);
                    }));
                    cell.CloseComponent();
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenComponent<ExternalContentButton>(121);
                    cell.AddComponentParameter(122, "DialogMode", DialogContentMode.Modal);
                    cell.AddComponentParameter(123, "IconSize", IconSize.Small);
                    cell.AddComponentParameter(124, "Icon", "fas fa-fw fa-eye");
                    cell.AddComponentParameter(125, "Css", "rounded-full w-7 h-7 rounded-full focus:ring-2 hover:bg-trueGray-200 focus:ring-trueGray-400 flex outline-none duration-300");
                    cell.AddComponentParameter(126, "ExternalUri", FavoriteService.GetAddElementUrl(context.ElementId));
                    // The button is enabled only when the favorite service reports itself enabled
                    // and the element has a non-empty id. An element with Guid.Empty therefore
                    // renders a disabled button.
                    cell.AddComponentParameter(127, "IsEnabled", FavoriteService.IsEnabled() && context.ElementId != Guid.Empty);
                    cell.CloseComponent();
                }

                cell.OpenElement(128, "button");
                cell.AddAttribute(129, "type", "button");
                // The same flag drives both the disabled attribute and the reduced-opacity class,
                // so the button looks and behaves disabled together. A disabled button receives no
                // click from the browser, so the handler below does not run while the flag is on.
                cell.AddAttribute(130, "disabled", FeatureService.IsActivated("disable-request-to-related-element"));
                cell.AddAttribute(131, "data-id", "button-submit-request");
                cell.AddAttribute(132, "class", (FeatureService.IsActivated("disable-request-to-related-element") ? "disabled:opacity-25" : "") + " group rounded-full flex items-center justify-center w-7 h-7 cursor-pointer outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400 transition-all duration-300");
                // The parent receives the row as a UiElement, and the work is left to its
                // OnOpenActionModal handler.
                cell.AddAttribute(133, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOpenActionModal.InvokeAsync(JournalExtensions.ToUiElement(context))));
                cell.OpenComponent<PopperTooltip>(134);
                cell.AddComponentParameter(135, "ForceShow", true);
                cell.AddComponentParameter(136, "Reference", (RenderFragment)(reference =>
                {
                    reference.AddMarkupContent(137, "<i class=\"mt-1 text-trueGray-400 group-hover:text-trueGray-500 transition-all duration-300 fas fa-fw fa-message-pen\"></i>");
                }));
                cell.AddComponentParameter(138, "ToolTip", (RenderFragment)(tooltip =>
                {
                    tooltip.AddContent(139, Localizer["RelationsTableComponent_SubmitRequest"].Value);
                }));
                cell.CloseComponent();
                cell.CloseElement();
                cell.AddMarkupContent(140, "\r\n                ");

                cell.OpenComponent<HistoryList>(141);
                // The row's version history is converted with JournalExtensions.ToUiElement before
                // it is handed to HistoryList.
                cell.AddComponentParameter(142, "VersionHistory", JournalExtensions.ToUiElement(context.VersionHistory));
                cell.CloseComponent();

                cell.CloseElement();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(143, "\r\n\r\n");
        // The style rules are emitted with the grid on every render. One caps tag width inside
        // tooltips at 200px. The other shows elements marked group-hover/tooltip:flex as flex
        // while their named tooltip group is hovered. The backslashes escape the slash and colon
        // in those class names for CSS.
        builder.AddMarkupContent(144, "<style>\r\n    .group\\/tooltip .tooltip .sy-tag {\r\n         max-width: 200px !important;\r\n    }\r\n    .group\\/tooltip:hover .group-hover\\/tooltip\\:flex {\r\n        display: flex;\r\n    }\r\n</style>");
    }
}
