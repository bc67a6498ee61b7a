/*
 * Renders a collapsible card. A header row holds an icon, the title, a count in parentheses and a
 * chevron, and the caller's Content sits below it. Clicking anywhere in the header flips IsOpen.
 * The body is added only while IsOpen is true, so a closed card builds none of the child content.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Fluxor;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components.GridCards;

[Authorize]
public class GridCardComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Parameter] public string IconLib { get; init; } = "duotone";
    [Parameter] public RenderFragment Content { get; init; }
    [Parameter] public bool Padding { get; init; } = true;
    [Parameter] public int Count { get; init; }
    [Parameter] public string Icon { get; init; }
    [Parameter] public string IconColor { get; init; }
    [Parameter] public bool IsOpen { get; set; }
    [Parameter] public string Title { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With Padding the whole card gets p-4. Without it only the top padding stays, and the
        // header adds its own horizontal px-4 instead.
        builder.AddAttribute(1, "class", "bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] pb-2 " + (Padding ? "p-4" : "pt-4"));
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-end justify-between mb-2 cursor-pointer " + (Padding ? "" : "px-4"));
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // The toggle changes only this instance's IsOpen. Because IsOpen is also a parameter,
            // a value the parent passes in again on its next render replaces it.
            IsOpen = !IsOpen;
        }));
        builder.OpenElement(5, "label");
        builder.AddAttribute(6, "class", "font-semibold text-sm text-trueGray-800 inline-flex items-center space-x-1");
        builder.OpenElement(7, "i");
        // For IconLib "duotone", Icon "folder" and IconColor "sky-600" this gives "fa-duotone
        // fa-fw fa-lg fa-folder text-sky-600". A null Icon or IconColor leaves its prefix with
        // nothing after it.
        builder.AddAttribute(8, "class", "fa-" + IconLib + " fa-fw fa-lg fa-" + Icon + " text-" + IconColor);
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n            ");
        builder.OpenElement(10, "span");
        builder.AddContent(11, Title);
        builder.AddContent(12, " ");
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "text-trueGray-500 text-xs");
        builder.AddContent(15, "(");
        builder.AddContent(16, Count);
        builder.AddContent(17, ")");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(18, "\r\n        ");
        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "class", "text-sm text-trueGray-500 flex-shrink-0");
        builder.OpenElement(21, "i");
        // The chevron is turned upside down while the card is open.
        builder.AddAttribute(22, "class", "fas fa-chevron-down " + (IsOpen ? "-rotate-180" : ""));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // While the card is closed, Content is left out of the render tree entirely.
        if (IsOpen)
        {
            builder.AddContent(23, Content);
        }
        builder.CloseElement();
    }
}
