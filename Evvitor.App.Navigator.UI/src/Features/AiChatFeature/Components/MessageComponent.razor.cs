/*
 * Renders one chat bubble as a div whose gradient or grey colors and open corner depend on IsUser.
 * Inside it come, in this order, plain Text, Html inserted as markup, the Content fragment and,
 * when set, a Results section under a top border. Text and Html are skipped when null or
 * whitespace, so a message can carry either one, both or neither.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

// Message as component here, cause there are different types of messages in the chat.
// And the component should handle formatting and display of e.g. user messages
// different from content suggestions.
[Authorize]
public class MessageComponent : ComponentBase
{
    [Parameter] public RenderFragment Content { get; init; } = default!;

    [Parameter] public string Html { get; init; } = default!;

    // True for user messages, false for AI messages
    [Parameter] public bool IsUser { get; init; }

    [Parameter] public RenderFragment Results { get; init; } = default!;

    [Parameter] public string Text { get; init; } = default!;

    [Inject] private IDateService DateService { get; set; } = default!;

    [Inject] private INavigationService NavigationService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject] private IDispatcher Dispatcher { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var bubbleClass = IsUser
            ? "bg-gradient-to-r from-sky-500 to-purple-500 text-white rounded-br-xl rounded-l-xl "
            : "bg-trueGray-100 text-trueGray-600 rounded-bl-xl rounded-r-xl ";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-ai-chat--message " + bubbleClass);

        // Sequence numbers are fixed by position in the source, not by what actually renders. A
        // skipped block therefore leaves the numbers of later frames unchanged, and Blazor's diff
        // can still match frames between renders.
        if (!string.IsNullOrWhiteSpace(Text))
        {
            builder.OpenElement(2, "span");
            builder.AddContent(3, Text);
            builder.CloseElement();
        }

        if (!string.IsNullOrWhiteSpace(Html))
        {
            builder.OpenElement(4, "div");
            // MarkupString makes Blazor write Html without HTML encoding, unlike Text above, which
            // is encoded.
            builder.AddContent(5, new MarkupString(Html));
            builder.CloseElement();
        }

        builder.AddContent(6, Content);

        // With Results null the divider and wrapper are not rendered at all.
        if (Results != null)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "pt-2 mt-2 border-t border-trueGray-300");
            builder.AddContent(9, Results);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
