/*
 * Routable full-screen page that loads one journal element by its version id and lays out a
 * header, side bar, filter bar, matrix and a floating button back to the journal. Each time
 * parameters are set it first dispatches the tenant id to the store, then queries the search API
 * for a single match, keeping the result in Element and the filtered layout list in
 * AvailableLayouts. BuildRenderTree reads those two fields, so a render before the query finishes
 * shows an empty element, and a failed or empty query leaves both reset.
 */
#pragma warning disable BL0007
#pragma warning disable BL0005

using System.Globalization;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.ProcessOrchestrationJourneyFeature.Components;

[Authorize]
[Route("/{CompanyId}/{TenantId}/orchestration/{ElementId:guid}")]
[Layout(typeof(FullScreenLayout))]
public class ProcessOrchestrationJourneyComponent : ComponentBase
{
    /// <summary>
    /// The same list instance is handed to the header on every render; LoadElement changes its
    /// contents in place rather than replacing it.
    /// </summary>
    private List<LayoutType> AvailableLayouts { get; init; } = new();
    private JournalElement Element { get; set; } = new();

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Parameter]
    public string? CompanyId { get; init; }
    [Parameter]
    public Guid ElementId { get; init; }

    [Inject]
    public ISearchApi SearchApi { get; init; } = null!;
    [Parameter]
    public string? TenantId { get; init; }

    /// <summary>
    /// Runs on first load and whenever route values change, so moving to another element id
    /// reloads. ComponentBase renders once before the awaited load finishes and again after it.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        this.Dispatcher.Dispatch(new SetTenantIdAction(TenantId));
        await LoadElement();
    }

    private async Task LoadElement()
    {
        // Asks for at most one hit whose VersionId equals the route id, e.g. "(VersionId eq
        // '3f2504e0-4f89-11d3-9a0c-0305e82c3301')"; Lcid follows the current culture, 1033 for
        // en-US.
        var searchOptions = new JournalSearchOptions
        {
            CompanyId = CompanyId,
            Lcid = CultureInfo.CurrentCulture.LCID,
            Size = 1,
            Tenant = TenantId,
            CustomFilter = $"(VersionId eq '{ElementId}')"
        };

        var response = await SearchApi.GetJournalElement(searchOptions);
        // Cleared before the success check so a failed load never keeps layouts from an earlier
        // element.
        AvailableLayouts.Clear();
        // A non-success status, a missing body or zero values all count as not found; this path
        // returns before the explicit StateHasChanged below.
        if (!response.IsSuccessStatusCode || response.Content == null || response.Content.Values.Count == 0)
        {
            Element = new JournalElement();
            return;
        }
        Element = response.Content.Values[0].Document;

        // The layout list is filled only when the element carries layout types; otherwise it
        // stays empty.
        if (Element?.CompressedLayoutsInfo?.LayoutTypes != null)
        {
            AvailableLayouts.Clear();
            // Drops entries named exactly "flow" and sorts the rest by name descending: "graph",
            // "flow", "block" becomes "graph", "block".
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo.LayoutTypes.Where(x => x.Name != "flow").OrderByDescending(order => order.Name));
        }

        this.StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-journal-journey h-screen flex flex-col");

        if (ElementId != Guid.Empty)
        {
            builder.OpenComponent<FullScreenHeaderComponent>(2);
            builder.AddComponentParameter(3, "Element", Element.ToUiElement());
            builder.AddComponentParameter(4, "ElementId", ElementId);
            builder.AddComponentParameter(5, "CompanyId", CompanyId);
            builder.AddComponentParameter(6, "Manuals", Element.Manuals);
            builder.AddComponentParameter(7, "IsEditorGraphicExisting", Element.CompressedEditorSvgExists);
            builder.AddComponentParameter(8, "AvailableLayouts", AvailableLayouts);
            builder.CloseComponent();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "mt-28 px-4 flex gap-10 overflow-hidden");
        builder.OpenComponent<SideBarComponent>(11);
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\r\n        ");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "flex flex-col overflow-hidden");
        builder.OpenComponent<FilterBarComponent>(15);
        builder.CloseComponent();
        builder.AddMarkupContent(16, "\r\n            ");
        builder.OpenComponent<MatrixComponent>(17);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(18, "\r\n\r\n    ");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "fixed z-30 inset-x-0 bottom-4 flex justify-center w-full pointer-events-none");
        builder.OpenElement(21, "button");
        builder.AddAttribute(22, "class", "btn btn--dark space-x-2 rounded-full pointer-events-auto");
        // The lambda reads ElementId at click time, so it follows the id currently bound from the
        // route.
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create(this, () => NavigationService.NavigateToJournal(ElementId)));
        builder.AddMarkupContent(24, "<i class=\"fas fa-down-left-and-up-right-to-center\"></i> ");
        builder.OpenElement(25, "span");
        builder.AddContent(26, Localizer["Back_To_Journal"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
