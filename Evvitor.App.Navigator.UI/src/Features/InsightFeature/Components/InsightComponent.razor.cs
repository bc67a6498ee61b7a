/*
 * Authorized, routed page that loads the insight reports for the company and tenant in its route
 * and keeps them in a list for rendering. Each load goes through the navigator API, and the list
 * is filled only when the call reports success.
 */
using Evvitor.App.Navigator.Models.Insight;
using Evvitor.App.Navigator.UI.Features.InsightFeature.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Components.PowerBI;

using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.InsightFeature.Components;

[Authorize]
[Route("/{Company}/{TenantId}/insight")]
public partial class InsightComponent : FluxorComponent {
    [Parameter]
    public string Company { get; init; } = default!;

    [Parameter]
    public string TenantId { get; init; } = default!;

    [Inject]
    private INavigatorApi NavigatorApi { get; set; } = default!;

    [Inject]
    private IDateService DateService { get; set; } = default!;

    [Inject]
    private INavigationService NavigationService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;

    private List<ReportsResult.Report> Reports { get; set; } = new();

    protected override async Task OnParametersSetAsync()
    {
        // Runs whenever the route parameters are set, so a change of Company or TenantId reloads
        // the reports.
        this.Reports.Clear();
        var apiResult = await this.NavigatorApi.GetInsightReportsAsync(this.Company, this.TenantId);

        // On a non-success status the list stays empty after the clear above, and no error is
        // shown or thrown here.
        if (apiResult.IsSuccessStatusCode)
        {
            this.Reports.AddRange(apiResult.Content.Reports);
            
            // Asks for a re-render once the awaited reports have been added to the list.
            StateHasChanged();
        }
        
        await base.OnParametersSetAsync();
    }
}
