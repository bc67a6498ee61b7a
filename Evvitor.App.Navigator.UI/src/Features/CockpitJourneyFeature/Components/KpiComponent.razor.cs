/*
 * Renders a collapsible alert card whose label shows in a header next to a warning icon and a
 * chevron toggle button, with the Content fragment below. The render tree is built by hand:
 * clicking the button flips IsOpen, which re-renders the card and adds or removes the body
 * paragraph. Color sets both the background shade and the text colour.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;


namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class KpiComponent : ComponentBase
{
    [Parameter] public string? Color { get; init; }
    [Parameter] public RenderFragment? Content { get; init; }
    [Parameter] public string? Label { get; init; }
    /// <summary>
    /// Starts open unless the parent passes false; after that, the button flips it from inside the
    /// component.
    /// </summary>
    [Parameter] public bool IsOpen { get; set; } = true;

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only the exact string "red" picks red text; any other value, null included, falls back
        // to gray.
        var textColorClass = Color == "red" ? "text-red-600" : "text-trueGray-600";

        builder.OpenElement(0, "div");
        // The colour is interpolated into the background utility class, so "amber" yields
        // "bg-amber-100".
        builder.AddAttribute(1, "class", $"relative w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] overflow-hidden bg-{Color}-100 p-4");

        // Header with icon, title and toggle button
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex justify-between");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex items-center gap-1 " + textColorClass);
        builder.AddMarkupContent(6, "<i class=\"fas fa-triangle-exclamation\"></i>\r\n            ");
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "font-semibold text-sm");
        builder.AddContent(9, Label);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(10, "\r\n        ");

        builder.OpenElement(11, "button");
        builder.AddAttribute(12, "class", textColorClass);
        // Passing this as the receiver makes the component re-render after the lambda runs, so the
        // body follows the new IsOpen value.
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOpen = !IsOpen; }));
        builder.AddMarkupContent(14, "<i class=\"fas fa-chevron-down\"></i>");
        builder.CloseElement();

        builder.CloseElement();

        // Body text, shown only while open
        if (IsOpen && Content != null)
        {
            // The sequence numbers 15–17 stay fixed literals so the diff keeps matching this
            // paragraph each time it is added or removed.
            builder.OpenElement(15, "p");
            builder.AddAttribute(16, "class", "line-clamp-2 mt-1 leading-tight text-sm " + textColorClass);
            builder.AddContent(17, Content);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
