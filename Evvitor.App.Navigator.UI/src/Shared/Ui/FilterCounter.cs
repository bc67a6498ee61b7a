/*
 * Draws a small count badge, typically overlaid on a filter control, and renders nothing at all
 * when the count is zero or negative. A caller-supplied class string replaces the default badge
 * styling entirely rather than extending it.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class FilterCounter : ComponentBase
{
    private const string DefaultCss =
        "absolute top-0 right-0 translate-x-1/3 -translate-y-1/3 w-3 h-3 rounded-full bg-blue-600 text-white " +
        "font-medium text-[0.5rem] inline-flex items-center justify-center";

    [Parameter] public int Count { get; init; }
    [Parameter] public string? Css { get; init; }

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With zero or a negative count, no elements are emitted, so the badge disappears instead
        // of showing "0".
        if (Count <= 0)
        {
            return;
        }

        builder.OpenElement(0, "span");
        // With `Count` 3 and `Css` null, this gives the default absolutely-positioned blue circle
        // showing "3". A non-null `Css` drops all of `DefaultCss`.
        builder.AddAttribute(1, "class", (Css ?? DefaultCss) + " ");
        builder.OpenElement(2, "span");
        // The inner span only nudges the digit vertically so it sits centred in the small circle.
        builder.AddAttribute(3, "class", "inline-flex translate-y-[0.025rem] leading-none");
        builder.AddContent(4, Count);
        builder.CloseElement();
        builder.CloseElement();
    }
}
