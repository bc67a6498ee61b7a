/*
 * Renders a bold title above a wrapping row that holds the caller's Content fragment; the chat
 * panel uses it for the "Learn more" row of citation tags.
 */
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

[Authorize]

public class ChatResultComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    [Parameter]
    public string Title { get; init; }
    [Parameter]
    public RenderFragment Content { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "font-semibold text-trueGray-800 mb-1");
        builder.AddContent(2, Title);
        builder.CloseElement();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "flex flex-wrap gap-1");
        // A null Content leaves an empty row under the title.
        builder.AddContent(5, Content);
        builder.CloseElement();
    }
}
