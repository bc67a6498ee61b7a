/*
 * Holds the journal description the component shows, rewriting image cache URLs in the text at the
 * moment it is assigned. The rewrite uses the app's base URI and the company short name and tenant
 * ID from NavigationService.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;

/// <summary>
/// Displays the description of a journal.
/// </summary>

[Authorize]
public partial class DocumentOverviewComponent
{
    private string? _description;

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    [Parameter]
    public string? Description {
        get => _description;
        // The getter returns the stored, already rewritten text. The setter reads the injected
        // services, so it relies on Blazor injecting them before it assigns parameters.
        set => _description = Utils.ElementUtils.ReplaceImageCacheUrls(
            input: value,
            targetUrl: NavigationManager.BaseUri,
            companyId: NavigationService.GetCompanyShortName(),
            tenantId: NavigationService.GetTenantId()
        );
    }

    [Inject]
    private NavigationManager NavigationManager { get; init; } = null!;
}
