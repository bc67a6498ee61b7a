/*
 * Shows one journal element full screen, chosen by the GUID in the route together with the company
 * and tenant segments. Each time parameters are set, the tenant id is dispatched to the Fluxor
 * store first, and then the search API is asked for the element whose VersionId matches the route
 * id. The first hit becomes Element, and its layout types fill AvailableLayouts. The render tree
 * passes both to the header and adds a filter bar, a matrix and a floating button that leads back
 * to the journal for the same element. A failed or empty search resets Element to an empty
 * JournalElement and leaves the layout list empty.
 */
using System.Globalization;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

/// <summary>
/// The route fills CompanyId, TenantId and ElementId, and the guid constraint keeps a path whose
/// last segment is not a GUID from matching this page.
/// </summary>
[Authorize]
[Route("/{CompanyId}/{TenantId}/cockpitJourney3/{ElementId:guid}")]
[Layout(typeof(FullScreenLayout))]
public class CockpitJourney3Component : ComponentBase
{
    /// <summary>
    /// One list instance is kept for the component's lifetime and changed in place, and the header
    /// receives this same reference.
    /// </summary>
    private List<Features.GraphicFeature.Models.LayoutType> AvailableLayouts { get; init; } = new();
    /// <summary>
    /// Starts as an empty JournalElement, so the first render, which can happen before the search
    /// returns, reads a non-null object.
    /// </summary>
    private JournalElement Element { get; set; } = new();
    [Parameter] public string CompanyId { get; init; } = null!;
    [Parameter] public Guid ElementId { get; init; }
    [Inject] public ISearchApi SearchApi { get; init; } = null!;
    [Parameter] public string TenantId { get; init; } = null!;
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Blazor calls this on the first display and again when route parameters change, for example
    /// when moving to another element id on the same page, so the element is reloaded each time.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));

        await LoadElement();
    }

    private async Task LoadElement()
    {
        // Size 1 asks for at most one hit, and the filter compares VersionId to the route GUID,
        // giving "(VersionId eq '<guid>')". Lcid passes the current UI culture's language id.
        var searchOptions = new JournalSearchOptions()
        {
            CompanyId = CompanyId,
            CustomFilter = $"(VersionId eq \'{ElementId}\')",
            Lcid = CultureInfo.CurrentCulture.LCID,
            Size = 1,
            Tenant = TenantId,
        };

        /* Search */
        var element = await SearchApi.GetJournalElement(searchOptions);
        // Cleared before the result is checked, so both the failure path and the success path
        // start from an empty list.
        AvailableLayouts.Clear();
        if (!element.IsSuccessStatusCode || element.Content == null || element.Content.Values.Count == 0)
        {
            Element = new JournalElement();
            // Returns early with AvailableLayouts already cleared, so layouts from a previous element
            // do not stay in place when a later load fails.
            return;
        }

        // Only the first value is used, even if the search returned more.
        Element = element.Content.Values[0].Document;

        // The list is only filled when the element carries layout types; an element without them
        // leaves the list empty.
        if (Element?.CompressedLayoutsInfo?.LayoutTypes != null)
        {
            AvailableLayouts.Clear();
            // Drops entries whose Name is exactly "flow" and sorts the rest by name in descending
            // order. For example, names a, flow and b become b, a.
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo.LayoutTypes.Where(x => x.Name != "flow")
                .OrderByDescending(order => order.Name));
        }

        // Asks for a re-render after the new data is set. Blazor also renders once the
        // OnParametersSetAsync task finishes, which covers the early-return path.
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that Blazor uses to diff renders, so new calls need
        // their own unique numbers in source order.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-journal-journey h-screen flex flex-col");

        // The header is left out only for the all-zero GUID, which still passes the route's guid
        // constraint.
        if (ElementId != Guid.Empty)
        {
            builder.OpenComponent<FullScreenHeaderComponent>(2);
            // Converts the current Element on every render, so before the search completes the
            // header gets the empty default.
            builder.AddComponentParameter(3, "Element", Element.ToUiElement());
            builder.AddComponentParameter(4, "ElementId", ElementId);
            builder.AddComponentParameter(5, "CompanyId", CompanyId);
            builder.AddComponentParameter(6, "Manuals", Element.Manuals);
            builder.AddComponentParameter(7, "IsEditorGraphicExisting", Element.CompressedEditorSvgExists);
            builder.AddComponentParameter(8, "AvailableLayouts", AvailableLayouts);
            builder.CloseComponent();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "pl-[3.5rem] pr-4 mt-20 overflow-hidden flex flex-col items-start");
        builder.OpenComponent<FilterBarComponent>(11);
        builder.CloseComponent();
        builder.OpenComponent<MatrixComponent>(12);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "fixed z-30 inset-x-0 bottom-4 flex justify-center w-full pointer-events-none");
        builder.OpenElement(15, "button");
        builder.AddAttribute(16, "class", "btn btn--dark space-x-2 rounded-full pointer-events-auto");
        // The click handler takes the user back to the journal positioned on this same ElementId.
        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            NavigationService.NavigateToJournal(ElementId);
        }));
        builder.AddMarkupContent(18, "<i class=\"fas fa-down-left-and-up-right-to-center\"></i> ");
        builder.OpenElement(19, "span");
        builder.AddContent(20, Localizer["Back_To_Journal"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
