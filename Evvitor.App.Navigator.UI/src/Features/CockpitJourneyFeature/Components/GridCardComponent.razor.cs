/*
 * Renders a collapsible card. Its clickable header shows an icon, the Title and the Count in
 * brackets, and the Content fragment appears beneath it only while IsOpen is true. Clicking
 * anywhere in the header flips IsOpen. The handler's receiver is this component, so it re-renders,
 * which rotates the chevron and adds or drops Content. Padding chooses whether the whole card or
 * only the header gets horizontal padding.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class GridCardComponent : ComponentBase
{
    [Parameter]
    public RenderFragment Content { get; init; } = null!;

    [Parameter]
    public string Count { get; init; } = null!;

    [Parameter]
    public string Icon { get; init; } = null!;

    [Parameter]
    public string IconColor { get; init; } = null!;

    [Parameter]
    public string IconLib { get; init; } = "duotone";

    /// <summary>
    /// IsOpen is a parameter that the card also changes itself. When a parent passes IsOpen, each
    /// parent re-render writes the parent's value back and undoes any local toggle. When the parent
    /// omits it, the toggled value is kept.
    /// </summary>
    [Parameter]
    public bool IsOpen { get; set; } = false;

    [Parameter]
    public bool Padding { get; init; } = true;

    [Parameter]
    public string Title { get; init; } = null!;

    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With Padding true, the root gets p-4 and the header adds nothing. With Padding false,
        // the root gets only pt-4 and the header adds px-4, so Content spans the full card width.
        builder.AddAttribute(1, "class", $"bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] pb-2 {(Padding ? "p-4" : "pt-4")}");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", $"flex items-end justify-between mb-2 cursor-pointer {(Padding ? string.Empty : "px-4")}");
        // Flips IsOpen on every click. No StateHasChanged call is needed, because a callback whose
        // receiver is this component re-renders it afterwards.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsOpen = !IsOpen));

        builder.OpenElement(5, "label");
        builder.AddAttribute(6, "class", "font-semibold text-sm text-trueGray-800 inline-flex items-center space-x-1");
        builder.OpenElement(7, "i");
        // For example, IconLib "duotone", Icon "chart-line" and IconColor "blue-600" give
        // "fa-duotone fa-fw fa-lg fa-chart-line text-blue-600".
        builder.AddAttribute(8, "class", $"fa-{IconLib} fa-fw fa-lg fa-{Icon} text-{IconColor}");
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n            ");
        builder.OpenElement(10, "span");
        builder.AddContent(11, Title);
        builder.AddContent(12, " ");
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "text-trueGray-500 text-xs");
        builder.AddContent(15, "(");
        // Count is rendered as text, so Title "Orders" with Count "12" reads "Orders (12)".
        builder.AddContent(16, Count);
        builder.AddContent(17, ")");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(18, "\r\n        ");

        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "class", "text-sm text-trueGray-500 flex-shrink-0");
        builder.OpenElement(21, "i");
        builder.AddAttribute(22, "class", $"fas fa-chevron-down {(IsOpen ? "-rotate-180" : string.Empty)}");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Content is added only while open, so closing the card removes its frames from the tree
        // rather than hiding them.
        if (IsOpen)
        {
            builder.AddContent(23, Content);
        }

        builder.CloseElement();
    }
}
