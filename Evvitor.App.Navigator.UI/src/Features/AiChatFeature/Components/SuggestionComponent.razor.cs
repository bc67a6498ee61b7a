/*
 * Renders a button labelled with Title. A click passes that same Title to OnSuggestionClicked, so
 * the parent receives the suggestion text and decides what to do with it.
 */
using System;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

[Authorize]
public class SuggestionComponent : ComponentBase
{
    [Parameter] public Action<string> OnSuggestionClicked { get; init; } = default!;
    [Parameter] public string         Title               { get; init; } = default!;

    [Inject] private IDateService DateService { get; set; } = default!;

    [Inject] private INavigationService NavigationService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject] private IDispatcher Dispatcher { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "px-2 py-0.5 rounded-md border-2 border-blue-600 text-blue-600 font-medium text-sm");
        // OnSuggestionClicked is a plain Action rather than an EventCallback, so calling it does
        // not re-render the parent by itself. The wrapper created with this as receiver re-renders
        // only this component. The Action is called without a null check, so the parameter must be
        // set.
        builder.AddAttribute(2, "onclick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSuggestionClicked.Invoke(Title)));
        builder.AddContent(3, Title);
        builder.CloseElement();
    }
}
