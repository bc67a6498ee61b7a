/*
 * Wraps a group of messages in one container div and passes Content through unchanged. Only the
 * cross-axis alignment varies, and it is chosen by ShowRight.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

// A wrapper for a flow of messages. Messages include messages from user, but
// notices, links etc as well.
[Authorize]
public class MessageFlowComponent : ComponentBase
{
    [Parameter] public RenderFragment Content { get; init; } = default!;

    [Parameter] public bool ShowRight { get; init; }

    [Inject] private IDateService DateService { get; set; } = default!;

    [Inject] private INavigationService NavigationService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject] private IDispatcher Dispatcher { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // ShowRight true adds items-end and false adds items-start. Both are Tailwind alignment
        // classes that only take effect if the base class makes the div a flex container.
        builder.AddAttribute(1, "class", "sy-ai-chat--messageflow " + (ShowRight ? "items-end" : "items-start"));
        builder.AddContent(2, Content);
        builder.CloseElement();
    }
}
