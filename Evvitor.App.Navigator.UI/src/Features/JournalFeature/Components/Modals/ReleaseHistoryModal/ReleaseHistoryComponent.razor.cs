/*
 * Shows a button that opens a modal listing the versions of the cascaded journal element, as
 * returned by the search API (up to 100, newest first). On each parameter set,
 * OnParametersSetAsync compares the element's VersionId with the one kept from the previous set.
 * Only a change, or a missing element, reloads the list and lets ShouldRender allow a render. The
 * render tree is built by hand: BuildRenderTree emits the toggle button when the element has
 * version history, and the modal while IsModalOpen is true. ToggleModal is wired to all three
 * buttons; it flips the open state and turns rendering back on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using SearchUtils = Evvitor.App.Navigator.UI.Utils.SearchUtils;
using SharedReleaseHistoryComponent = Evvitor.App.Navigator.UI.Shared.Components.ReleaseHistoryComponent;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Modals.ReleaseHistoryModal;

/// <summary>
/// Modal that displays all versions of the given element.
/// </summary>
[Authorize]
public class ReleaseHistoryComponent : ComponentBase
{
    /// <summary>
    /// VersionId seen at the last parameter set, or Guid.Empty when no element was cascaded; it
    /// starts as Guid.Empty.
    /// </summary>
    private Guid _previousElementId;
    /// <summary>
    /// Gate read by ShouldRender: set by OnParametersSetAsync from the version comparison, and
    /// forced to true by ToggleModal.
    /// </summary>
    private bool _shouldRender;

    /// <summary>
    /// The id of the current company.
    /// </summary>
    [CascadingParameter(Name = "CompanyId")]
    public string CompanyId { get; init; } = default!;

    /// <summary>
    /// The element for which the release history should be shown.
    /// </summary>
    [CascadingParameter(Name = "Element")]
    public IBasicJournalElement? Element { get; init; }

    /// <summary>
    /// Whether this modal is open.
    /// </summary>
    [Parameter]
    public bool IsModalOpen { get; set; }

    /// <summary>
    /// The id of the current tenant.
    /// </summary>
    [CascadingParameter(Name = "TenantId")]
    public string TenantId { get; init; } = default!;

    /// <summary>
    /// To Search API.
    /// </summary>
    [Inject]
    private ISearchApi SearchApi { get; init; } = default!;

    [Inject]
    private IDateService DateService { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    /// <summary>
    /// Supplies the button label, modal title, tooltip and close texts; each lookup takes .Value so
    /// plain strings reach the render tree.
    /// </summary>
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;

    /// <summary>
    /// The loaded versions of the current element.
    /// </summary>
    private List<ReleaseHistoryElement> ReleaseHistoryElements { get; } = new();

    protected override async Task OnParametersSetAsync()
    {
        // The comparison is (_previousElementId != VersionId) == true. For example, previous A and
        // current A gives false and the load is skipped, while A then B gives true. A null Element
        // makes the right side null, and a Guid compared with null is unequal, so it counts as
        // changed every time.
        _shouldRender = _previousElementId != Element?.VersionId == true;
        _previousElementId = Element?.VersionId ?? Guid.Empty;
        if (_shouldRender == false)
        {
            return;
        }

        // The list is cleared before the first await, so an intermediate render can show it empty
        // before the loaded versions arrive.
        await LoadReleaseHistoryElements();
    }

    /// <summary>
    /// Render is skipped unless the last parameter set switched to a different element version or
    /// the modal was toggled since, so the list and modal are not rebuilt for unchanged input.
    /// </summary>
    protected override bool ShouldRender()
    {
        return _shouldRender;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Any() on VersionHistory assumes it is non-null whenever Element is set; with no history
        // entries the button is not rendered at all.
        if (Element?.VersionHistory.Any() == true)
        {
            RenderToggleButton(builder);
        }

        // The modal markup exists in the DOM only while open, so closing it removes the whole
        // subtree instead of hiding it.
        if (IsModalOpen)
        {
            RenderModal(builder);
        }
    }

    /// <summary>
    /// Renders the button that opens the modal.
    /// </summary>
    private void RenderToggleButton(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, so the diffing can match frames across renders;
        // this method uses 0–13 and RenderModal uses 14–50, keeping them apart within one
        // BuildRenderTree call.
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "data-id", "releasehistory-button");
        builder.AddAttribute(2, "type", "button");
        // Creating the callback with this as receiver makes Blazor re-render this component after
        // ToggleModal runs; ShouldRender is still consulted then, which is why ToggleModal sets
        // the gate.
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleModal));
        builder.AddAttribute(4, "class",
            "btn btn--light font-semibold py-4 text-tiny text-trueGray-800 w-full whitespace-nowrap flex justify-between");

        builder.OpenElement(5, "span");
        builder.AddContent(6, Localizer["Journal_ReleaseHistory"].Value);
        builder.CloseElement();

        // The tooltip is given the clock icon as its Reference fragment and the localized hint as
        // its ToolTip fragment, with ForceShow set to true.
        builder.OpenComponent<PopperTooltip>(8);
        builder.AddComponentParameter(9, "ForceShow", true);
        builder.AddComponentParameter(10, "Reference", (RenderFragment)(reference =>
            reference.AddMarkupContent(11, "<i class=\"ml-2 text-trueGray-500 fas fa-clock-rotate-left\"></i>")));
        builder.AddComponentParameter(12, "ToolTip", (RenderFragment)(toolTip =>
            toolTip.AddContent(13, Localizer["ReleaseHistoryComponent_ShowReleaseHistory"].Value)));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Renders the modal with the list of versions.
    /// </summary>
    private void RenderModal(RenderTreeBuilder builder)
    {
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "relative");
        builder.AddAttribute(16, "aria-labelledby", "modal-title");
        builder.AddAttribute(17, "role", "dialog");
        builder.AddAttribute(18, "aria-modal", "true");
        // Backdrop sits at z-[9], one layer below the z-10 container holding the panel.
        builder.AddMarkupContent(19, "<div class=\"fixed z-[9] inset-0 bg-black bg-opacity-25 transition-opacity\"></div>");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "fixed z-10 inset-0");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class",
            "flex items-end sm:items-start justify-center h-screen p-4 pt-20 text-center overflow-hidden");

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class",
            "relative bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full shadow-xl transform transition-all w-full sm:max-w-lg md:max-w-2xl sm:p-6 max-h-[90%]");

        // Header with title and close button
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "flex items-center justify-between gap-4");

        builder.OpenElement(28, "p");
        builder.AddAttribute(29, "class", "text-lg font-semibold text-trueGray-800 leading-tight transition");
        builder.AddContent(30, Localizer["Journal_ReleaseHistory"].Value);
        builder.CloseElement();

        builder.OpenElement(32, "button");
        builder.AddAttribute(33, "type", "button");
        builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleModal));
        builder.AddAttribute(35, "class",
            "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
        builder.AddMarkupContent(36, "<i class=\"fas fa-fw fa-xmark translate-y-[1px]\"></i>");
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(37, "<div class=\"mt-3 h-px bg-trueGray-100 -mx-4 sm:-mx-6\"></div>");

        // Body with the versions and the footer
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "relative");

        builder.OpenComponent<SharedReleaseHistoryComponent>(40);
        // Element is dereferenced without a null check; the review date and the same list instance
        // loaded below are passed on, so later AddRange calls are visible to the shared component
        // on its next render.
        builder.AddComponentParameter(41, "ReviewDate", Element!.ReviewDate);
        builder.AddComponentParameter(42, "ReleaseHistoryElements", ReleaseHistoryElements);
        builder.CloseComponent();

        builder.AddMarkupContent(43, "<div class=\"mt-6 h-px bg-trueGray-200 -mx-4 sm:-mx-6\"></div>");

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "mt-6 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");

        builder.OpenElement(46, "button");
        builder.AddAttribute(47, "type", "submit");
        builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleModal));
        builder.AddAttribute(49, "class", "btn btn--dark w-full sm:w-auto sm:col-start-2 sm:justify-self-end");
        builder.AddContent(50, Localizer["Journal_ReleaseHistory_Close"].Value);
        builder.CloseElement();

        // Six closes remain for the footer grid, body, panel and the three wrapper divs opened at
        // 14, 20 and 22; adding or removing an element above requires adjusting this count.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Load the release history of the current element.
    /// </summary>
    private async Task LoadReleaseHistoryElements()
    {
        // Clearing first means a missing element or a failed search leaves an empty list rather
        // than versions of the previous element.
        ReleaseHistoryElements.Clear();
        if (Element is null)
        {
            return;
        }

        // Query scoped by company, tenant and the current culture's LCID, filtered on ContainerId.
        // The id is lowercased here, so matching depends on how the index stores that field.
        var searchOptions = new SearchOptions
        {
            CompanyId = CompanyId,
            Tenant = TenantId,
            Lcid = CultureInfo.CurrentCulture.LCID
        }.AppendFieldFilter<SearchOptions>("ContainerId", [Element.ContainerId.ToString().ToLowerInvariant()],
            LogicalOperator.And, LogicalOperator.None, Parenthesis.None);

        var response = await SearchApi.GetSearchResultAsync<ReleaseHistoryElement>(
            searchOptions.WithSelectFrom<ReleaseHistoryElement>());

        // A failed status, a null response, or null Content or Values all end the load with the
        // list left empty.
        if (response is not { IsSuccessStatusCode: true } || response.Content?.Values == null)
        {
            return;
        }

        // Each search hit's Document becomes one entry, in the order the search returns them.
        ReleaseHistoryElements.AddRange(response.Content.Values.Select(x => x.Document));
    }

    /// <summary>
    /// Toggles the modal to be open or closed.
    /// </summary>
    private void ToggleModal()
    {
        // The parameter value is overwritten locally; the parent is not notified of the new state.
        IsModalOpen = !IsModalOpen;
        _shouldRender = true;
    }

    /// <summary>
    /// Options shared by every release history query in this component, set in the constructor so
    /// each new instance starts with them.
    /// </summary>
    private record SearchOptions : EvvitorSearchOptionsBase
    {
        public SearchOptions()
        {
            // The query is not restricted to the current version, results are capped at 100, and
            // the order is by Version descending, so with more than 100 versions only the newest
            // 100 appear.
            IsCurrentVersion = false;
            Size = 100;
            Mode = ViewMode.ReleaseHistory;
            OrderBy = "Version desc";
        }
    }
}
