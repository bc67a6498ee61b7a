/*
 * Renders a placeholder row for the subscription list while data is loading: a fixed block of
 * markup with grey, pulsing bars in place of an icon, a title and a subtitle. A second group of
 * bars is hidden on small screens and shown as a two- or three-column grid from the md and lg
 * breakpoints. It takes no parameters, so every instance looks the same, and the list renders five
 * of them while subscriptions load.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class UserSubscriptionListLoadingCard : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The whole row is emitted as one static markup chunk, so nothing inside it changes
        // between renders.
        __builder.AddMarkupContent(0, "<div class=\"sy-actions-entry\"><div class=\"grid md:grid-flow-col md:grid-cols-2 gap-2 md:gap-24 items-center py-1 px-1 pr-4 rounded-md bg-white\"><div class=\"flex items-center gap-2\"><div class=\"flex-shrink-0 w-12 h-12 rounded-md bg-trueGray-200 animate-pulse\"></div>\r\n            <div class=\"flex flex-1 flex-col gap-1\"><div class=\"w-full h-4 bg-trueGray-200 animate-pulse rounded-full\"></div>\r\n                <div class=\"w-24 h-4 bg-trueGray-200 animate-pulse rounded-full\"></div></div></div>\r\n        <div class=\"hidden md:grid grid-cols-2 lg:grid-cols-3 gap-12 items-center\"><div class=\"w-20 h-4 bg-trueGray-200 animate-pulse rounded-full\"></div>\r\n            <div class=\"flex flex-1 flex-col gap-1\"><div class=\"w-full h-4 bg-trueGray-200 animate-pulse rounded-full\"></div>\r\n                <div class=\"w-24 h-4 bg-trueGray-200 animate-pulse rounded-full\"></div></div>\r\n            <div class=\"flex flex-1 flex-col gap-1\"><div class=\"w-full h-4 bg-trueGray-200 animate-pulse rounded-full\"></div>\r\n                <div class=\"w-24 h-4 bg-trueGray-200 animate-pulse rounded-full\"></div></div></div></div></div>");
    }
}
