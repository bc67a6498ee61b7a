/*
 * Renders the business-object column of a journey grid: a localized heading, then one slot for
 * each entry in AllInputOutputs. A slot shows the entry's name in a grey box when an element with
 * the same ElementId is in InputOutputs. Otherwise it shows an empty box of the same height over
 * the same divider line. Each slot therefore stays at its entry's position in the full list,
 * whichever subset is present.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components.GridCards;

[Authorize]
public class InputOutputGridCardComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter] public ImmutableList<ProcessJourneyRelation> AllInputOutputs { get; init; } = ImmutableList<ProcessJourneyRelation>.Empty;
    [Parameter] public ImmutableList<ProcessJourneyRelation> InputOutputs { get; init; } = ImmutableList<ProcessJourneyRelation>.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "space-y-4");
        builder.OpenElement(2, "div");
        builder.OpenElement(3, "label");
        builder.AddAttribute(4, "class", "px-4 text-trueGray-400 text-xs font-semibold");
        builder.AddContent(5, (string)Localizer["Journey_BusinessObjects"]);
        builder.CloseElement();
        builder.AddMarkupContent(6, "\r\n        ");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "my-2 space-y-2");
        // Duplicate entries in AllInputOutputs render as separate slots.
        foreach (var inputOutput in AllInputOutputs)
        {
            // Exists scans InputOutputs once per entry, so the work grows with the product of both
            // list sizes. For AllInputOutputs A, B, C and InputOutputs B, the slots are blank, B,
            // blank.
            if (InputOutputs.Exists(x => x.ElementId == inputOutput.ElementId))
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "relative flex items-center justify-center");
                builder.AddMarkupContent(11, "<div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>\r\n                        ");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center border border-transparent");
                builder.OpenElement(14, "span");
                builder.AddAttribute(15, "class", "text-sm font-semibold truncate");
                // The name shown comes from the AllInputOutputs entry, not from the matching
                // InputOutputs entry.
                builder.AddContent(16, inputOutput.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // The placeholder keeps the h-10 height and the divider, so it takes the same
                // space as a filled slot.
                builder.AddMarkupContent(17, "<div class=\"relative flex items-center justify-around\"><div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>\r\n                        <div class=\"w-full mx-4 relative z-[1] px-3 h-10\"></div></div>");
            }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
