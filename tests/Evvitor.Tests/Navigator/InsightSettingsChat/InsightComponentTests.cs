/*
 * Checks that InsightComponent embeds one iframe per report that the insights route returns for
 * the given company and storage, using each report's Power BI report and workspace ids.
 */
using Bunit;
using Evvitor.App.Navigator.UI.Features.InsightFeature.Components;

namespace Evvitor.Tests.Navigator.InsightSettingsChat;

/// <summary>The insight page: the reports the insights route lists, each embedded by its Power BI ids.</summary>
public class InsightComponentTests
{
    [Fact]
    public void EmbedsEachReportTheInsightsRouteListsForTheCompanyAndTenant()
    {
        using var context = new NavigatorContext();
        // Two reports in the same workspace, answered only for this exact path and query.
        context.Answers[$"/api/insights/Reports?companyId=demo&tenantId={NavigatorContext.StorageId}"] = ("application/json",
            """{"companyId":"demo","reports":[{"azureTenantId":"t1","powerBiReportId":"r1","powerBiWorkspaceId":"w1","clientId":"c1"},{"azureTenantId":"t1","powerBiReportId":"r2","powerBiWorkspaceId":"w1","clientId":"c1"}]}""");

        var page = context.Render<InsightComponent>(p => p.Add(c => c.Company, "demo").Add(c => c.TenantId, NavigatorContext.StorageId));

        page.WaitForAssertion(() => Assert.Equal(
            ["reportId=r1&groupId=w1", "reportId=r2&groupId=w1"],
            page.FindAll("iframe").Select(f => f.GetAttribute("src")!.Split('?')[1][..22])));
    }
}
