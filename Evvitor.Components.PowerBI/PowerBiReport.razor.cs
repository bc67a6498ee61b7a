using Microsoft.AspNetCore.Components;

namespace Evvitor.Components.PowerBI;

/// <summary>
/// Shows one Power BI report by framing its secure-embed URL; Power BI itself signs the user in
/// within the frame (no tokens are handled here) and renders the report.
/// </summary>
public partial class PowerBiReport
{
    /// <summary>
    /// The Azure AD app registered for the report. The secure-embed frame signs in through Power BI's
    /// own app, so the URL does not need it.
    /// </summary>
    [Parameter] public string ClientId { get; set; }

    [Parameter] public string ReportId { get; set; }

    /// <summary>
    /// The Azure AD tenant the report belongs to.
    /// </summary>
    [Parameter] public string TenantId { get; set; }

    [Parameter] public string WorkspaceId { get; set; }

    private string EmbedUrl =>
        $"https://app.powerbi.com/reportEmbed?reportId={Uri.EscapeDataString(ReportId ?? "")}" +
        $"&groupId={Uri.EscapeDataString(WorkspaceId ?? "")}&autoAuth=true&ctid={Uri.EscapeDataString(TenantId ?? "")}";
}
