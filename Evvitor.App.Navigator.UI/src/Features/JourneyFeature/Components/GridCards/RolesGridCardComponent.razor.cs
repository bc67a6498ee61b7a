/*
 * Renders the role lane of a journey grid: one row per entry in AllRoles, drawn over a horizontal
 * divider. A row whose ElementId appears in Roles shows a small badge with an abbreviation of the
 * relation, then the role name in a yellow pill. The other rows show only the divider at the same
 * h-6 height, so each row keeps its entry's position in the full list.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components.GridCards;

[Authorize]
public class RolesGridCardComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter] public ImmutableList<ProcessJourneyRelation> AllRoles { get; init; } = ImmutableList<ProcessJourneyRelation>.Empty;
    [Parameter] public ImmutableList<ProcessJourneyRelation> Roles { get; init; } = ImmutableList<ProcessJourneyRelation>.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "space-y-2");
        foreach (var role in AllRoles)
        {
            // Matching is by ElementId alone. For AllRoles R1, R2 and Roles R2, the first row is
            // just a line and the second shows R2's badge and name.
            if (Roles.Exists(x => x.ElementId == role.ElementId))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "relative flex items-center justify-center h-6 gap-2");
                builder.AddMarkupContent(4, "<div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>\r\n                ");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center");
                builder.OpenElement(7, "span");
                // Both the abbreviation and the name come from the AllRoles entry, not from the
                // Roles entry that matched.
                builder.AddContent(8, Constants.GetResourceAbbreviation(role.Relation));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(9, "\r\n                ");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1");
                builder.OpenElement(12, "span");
                builder.AddContent(13, role.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Same h-6 height and divider as a filled row, without the badge or the name.
                builder.AddMarkupContent(14, "<div class=\"relative flex items-center justify-center h-6\"><div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div></div>");
            }
        }
        builder.CloseElement();
    }
}
