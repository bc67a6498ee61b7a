/*
 * Renders one resource relation entry with a badge. The badge abbreviation and colour are derived
 * from the relation name. The entry can open an external link or ask the parent to open a details
 * modal for the element. A null ViewerLinks marks the entry as still loading.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components.Lists;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

[Authorize]
public partial class DetailsResourceEntryComponent : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Parameter]
    [EditorRequired]
    public JournalElementRelation ResourceItem { get; init; } = new();

    [Parameter]
    public EventCallback<Guid> OnOpenDetailsModal { get; set; }

    [Parameter]
    public ImmutableList<Link> ViewerLinks { get; init; }

    private string Abbreviation
    {
        get
        {
            // A blank or missing relation gives an empty abbreviation, which makes HasAbbreviation
            // false.
            var relation = ResourceItem?.Relation;
            if (string.IsNullOrWhiteSpace(relation))
                return string.Empty;

            // Try to get a custom abbreviation first
            var customAbbreviation = Constants.GetResourceAbbreviation(relation);
            if (!string.IsNullOrWhiteSpace(customAbbreviation))
                return customAbbreviation;

            // Fall back to existing logic for other resources
            return Utils.Utils.GetAbbreviation(relation, 2).ToUpper();
        }
    }

    private string Color
    {
        get
        {
            var relation = ResourceItem?.Relation;
            if (string.IsNullOrWhiteSpace(relation))
                return string.Empty;

            // Role and group relations map to "amber" and system relations to "sky". "hasInput",
            // "hasOutput" and any unlisted relation fall back to "gray".
            return relation switch
            {
                "responsibleRole" or
                "accountableRole" or
                "responsibleAlternativeRole" or
                "supportedRole" or
                "consultedRole" or
                "informedGroup" or
                "informedRole" or
                "responsibleGroup" or
                "accountableGroup" or
                "responsibleAlternativeGroup" or
                "supportedGroup" or
                "consultedGroup" => "amber",
                "hasInput" or "hasOutput" => "gray",
                "systems" or "secondarySystemsInput" or "secondarySystemsOutput" => "sky",
                _ => "gray"
            };
        }
    }

    /// <summary>
    /// Null means the parent has not supplied links yet. An empty list counts as loaded.
    /// </summary>
    private bool IsLoading => ViewerLinks == null;

    private bool HasAbbreviation()
    {
        // Evaluates the Abbreviation getter again on each call.
        return !string.IsNullOrEmpty(Abbreviation);
    }

    private async Task OnNavigateToUrl(string url)
    {
        // Blank URLs are ignored, so no navigation happens for them.
        if (!string.IsNullOrWhiteSpace(url))
            await NavigationService.NavigateToExternal(url, true);
    }

    private async Task OpenDetailsModal()
    {
        // Sends only the element id. The parent decides how the modal is opened.
        await OnOpenDetailsModal.InvokeAsync(ResourceItem.ElementId);
    }
}
