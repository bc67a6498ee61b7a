/*
 * Loads one journal element, selected by its version id, each time the route parameters are set,
 * and derives the layouts offered for it. OnParametersSetAsync first dispatches the tenant id to
 * the Fluxor store and then awaits LoadElement. LoadElement asks the search API for a single hit
 * filtered on ElementId. A failed or empty response resets Element to a new instance. Otherwise
 * the first hit becomes Element, and its layout types, except "flow", fill AvailableLayouts in
 * descending name order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;

using Refit;

using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;

[Authorize]
[Route("/{CompanyId}/{TenantId}/cockpitJourney2/{ElementId:guid}")]
[Layout(typeof(FullScreenLayout))]
public partial class CockpitJourney2Component : ComponentBase
{
    [Parameter] public string CompanyId { get; init; } = null!;
    [Parameter] public Guid ElementId { get; init; } = Guid.Empty;
    [Inject] public ISearchApi SearchApi { get; init; } = null!;
    [Parameter] public string TenantId { get; init; } = null!;
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    private List<LayoutType> AvailableLayouts { get; init; } = new();

    private JournalElement Element { get; set; } = new();

    protected override async Task OnParametersSetAsync()
    {
        // Dispatched before the search, so the store holds the new tenant even when loading fails.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));
        await LoadElement();
    }

    private async Task LoadElement()
    {
        // Only the first hit is ever read, hence Size = 1. The filter embeds ElementId in its
        // default hyphenated Guid form.
        JournalSearchOptions options = new()
        {
            CompanyId = CompanyId,
            CustomFilter = $"(VersionId eq '{ElementId}')",
            Lcid = CultureInfo.CurrentCulture.LCID,
            Size = 1,
            Tenant = TenantId
        };
        var result = await SearchApi.GetJournalElement(options);
        // Cleared before the result is checked, so a failed load never leaves the previous
        // element's layouts behind.
        AvailableLayouts.Clear();
        if (!result.IsSuccessStatusCode || result.Content == null || result.Content.Values.Count == 0)
        {
            Element = new JournalElement();
            return;
        }

        Element = result.Content.Values[0].Document;
        // Element and the layout info may be null in the returned document; AvailableLayouts then
        // stays empty.
        if (Element?.CompressedLayoutsInfo?.LayoutTypes != null)
        {
            AvailableLayouts.Clear();
            // Example: names "board", "flow" and "table" give "table", then "board".
            AvailableLayouts.AddRange(Element.CompressedLayoutsInfo
                .LayoutTypes
                .Where(x => x.Name != "flow") // We don't offer this one for the end user.
                .OrderByDescending(order => order.Name));
        }
        // Reached only on success; the failure path returns before it.
        StateHasChanged();
    }
}
