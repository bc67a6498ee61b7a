/*
 * Renders a fixed star icon as raw markup. The icon is one visible star and three smaller stars
 * that start at zero opacity, each with its own animate class and absolute offset around the main
 * star. The output depends on no parameter or injected service, so every instance renders the same
 * thing.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

[Authorize]
public class AiIconComponent : ComponentBase
{
    private const string IconMarkup =
        "<span class=\"relative mr-0.5 -translate-y-px\"><i class=\"fa-sharp fa-star\"></i>\n"
        + "    <i class=\"fa-sharp fa-star opacity-0 animate-star1 text-[7px] absolute top-[-6px] right-[-3px]\"></i>\n"
        + "    <i class=\"fa-sharp fa-star opacity-0 animate-star2 text-[5px] absolute top-[2px] right-[-7px]\"></i>\n"
        + "    <i class=\"fa-sharp fa-star opacity-0 animate-star3 text-[6px] absolute top-[8px] left-[-6px]\"></i></span>";

    [Inject] private IDateService DateService { get; set; } = default!;

    [Inject] private INavigationService NavigationService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject] private IDispatcher Dispatcher { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The constant is the single frame, at sequence 0. It is inserted as markup without
        // encoding, so it must stay well-formed HTML.
        builder.AddMarkupContent(0, IconMarkup);
    }
}
