/*
 * A full-screen page, reached by company, tenant and an element GUID, that loads one journal
 * element and shows it with a header, a filter bar and a matrix. Each time parameters are set, it
 * sends the tenant to the Fluxor store and then asks the search API for the element whose
 * VersionId equals the route GUID. The element and its layout types, minus "flow", are kept in two
 * members that the render reads. Element starts as an empty instance and falls back to one when a
 * load fails or finds nothing, so rendering reads its members without null checks. A floating
 * button leads back to the journal for the same id.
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
using Microsoft.Extensions.Localization;
using Refit;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Microsoft.AspNetCore.Components.Web;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
[Layout(typeof(FullScreenLayout))]
[Route("/{CompanyId}/{TenantId}/cockpitJourney/{ElementId:guid}")]
public class CockpitJourneyComponent : ComponentBase
{
    [Parameter] public string CompanyId { get; init; }
    [Parameter] public Guid ElementId { get; init; }
    [Inject] public ISearchApi SearchApi { get; init; }
    [Parameter] public string TenantId { get; init; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // This runs on every parameter change, not only the first. Moving to another route that
        // uses this component updates the tenant in the store and reloads the element.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));
        await LoadElement();
    }

    private async Task LoadElement()
    {
        // The filter compares VersionId with the route GUID, and Size = 1 asks for at most one
        // hit. Lcid passes the current UI culture to the search.
        var brandSearchOptions = new JournalSearchOptions
        {
            CompanyId = CompanyId,
            CustomFilter = $"(VersionId eq '{ElementId}')",
            Lcid = CultureInfo.CurrentCulture.LCID,
            Size = 1,
            Tenant = TenantId
        };

        // Refit reports an HTTP error status on the IApiResponse rather than throwing, which is
        // why IsSuccessStatusCode is checked below.
        IApiResponse<EvvitorSearchResults<JournalElement>> response = await SearchApi.GetJournalElement(brandSearchOptions);
        // The list is cleared before any check, so a failed or empty load does not keep the
        // previous element's layouts.
        AvailableLayouts.Clear();
        // A bad status, null content and zero hits all fall back to an empty element. The early
        // return skips StateHasChanged, but Blazor still re-renders once OnParametersSetAsync
        // completes.
        if (!response.IsSuccessStatusCode || response.Content == null || response.Content.Values.Count == 0)
        {
            Element = new();
            return;
        }

        // Only the first hit is used, which matches the Size = 1 request.
        Element = response.Content.Values[0].Document;
        if (Element?.CompressedLayoutsInfo?.LayoutTypes != null)
        {
            // The list instance is the one handed to the header, so it is refilled in place. It is
            // left empty when the element has no layout types.
            AvailableLayouts.Clear();
            // For layout names "tree", "flow" and "matrix", "flow" is dropped and the rest are
            // sorted descending, giving "tree" then "matrix".
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo.LayoutTypes.Where(x => x.Name != "flow").OrderByDescending(order => order.Name));
        }

        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-journal-journey h-screen flex flex-col");

        if (ElementId != Guid.Empty)
        {
            builder.OpenComponent<FullScreenHeaderComponent>(2);
            // Element is never null here, because it starts as a new instance and is reset to one
            // when a load fails.
            builder.AddComponentParameter(3, "Element", Element.ToUiElement());
            builder.AddComponentParameter(4, "ElementId", ElementId);
            builder.AddComponentParameter(5, "CompanyId", CompanyId);
            builder.AddComponentParameter(6, "Manuals", Element.Manuals);
            builder.AddComponentParameter(7, "IsEditorGraphicExisting", Element.CompressedEditorSvgExists);
            // The header gets the same list object that LoadElement later refills.
            builder.AddComponentParameter(8, "AvailableLayouts", AvailableLayouts);
            builder.CloseComponent();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "pl-[3.5rem] pr-4 mt-20 overflow-hidden flex flex-col items-start");
        builder.OpenComponent<FilterBarComponent>(11);
        builder.CloseComponent();
        builder.OpenComponent<MatrixComponent>(13);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "fixed z-30 inset-x-0 bottom-4 flex justify-center w-full pointer-events-none");
        builder.OpenElement(17, "button");
        builder.AddAttribute(18, "class", "btn btn--dark space-x-2 rounded-full pointer-events-auto");
        // The click navigates to the journal view of the same ElementId shown in the route.
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToJournal(ElementId)));
        builder.AddMarkupContent(20, "<i class=\"fas fa-down-left-and-up-right-to-center\"></i> ");
        builder.OpenElement(21, "span");
        builder.AddContent(22, Localizer["Back_To_Journal"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// The list is init-only, so it is never replaced. It starts empty, and the header sees no
    /// layouts until a load succeeds.
    /// </summary>
    private List<LayoutType> AvailableLayouts { get; init; } = new();

    /// <summary>
    /// The empty default lets the first render, which happens before the search returns, read the
    /// element's members.
    /// </summary>
    private JournalElement Element { get; set; } = new();
}
