/*
 * Shows a modal dialog with an embedded page in an iframe and two buttons: one opens an external
 * link through the navigation service, the other raises OnClose for the parent. The component
 * keeps no open or closed state of its own, so whether it stays on screen is up to the parent
 * reacting to OnClose. Both click handlers are bound with this component as receiver, so each
 * click also re-renders it.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.LearnMoreModalFeature;

[Authorize]
public class LearnMoreModalComponent : ComponentBase
{
    [Parameter, EditorRequired]
    public string EmbeddedUrl { get; init; } = string.Empty;
    /// <summary>
    /// Empty or whitespace values make the Learn More button do nothing; see OpenLink.
    /// </summary>
    [Parameter, EditorRequired]
    public string LinkTarget { get; init; } = string.Empty;

    /// <summary>
    /// If the parent binds nothing, invoking this default callback just completes without effect.
    /// </summary>
    [Parameter]
    public EventCallback OnClose { get; init; }
    [Inject] private INavigationService NavService { get; init; } = null!;
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    private void CloseModal()
    {
        OnClose.InvokeAsync();
    }

    private void OpenLink()
    {
        // null, "" and "   " all stop here, so no navigation is attempted for them.
        if (string.IsNullOrWhiteSpace(LinkTarget))
            return;

        NavService.NavigateToExternal(LinkTarget, true);
    }

    /// <summary>
    /// Sequence numbers are fixed literals in source order so Blazor's diff can pair frames across
    /// renders; any added frame needs its own unused number rather than a renumbering by position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "data-id", "learn-more-modal");
        builder.AddAttribute(2, "class", "fixed z-10 inset-0 overflow-y-auto");
        builder.AddAttribute(3, "aria-labelledby", "modal-title");
        builder.AddAttribute(4, "role", "dialog");
        builder.AddAttribute(5, "aria-modal", "true");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "flex items-end justify-center min-h-screen pt-4 px-4 pb-20 text-center sm:block sm:p-0");
        builder.AddMarkupContent(8, "<div class=\"fixed inset-0 bg-trueGray-400 bg-opacity-75 transition-opacity\" aria-hidden=\"true\"></div>\r\n        ");
        // This invisible spacer is full screen height and middle-aligned from sm up, which lets
        // the inline-block panel beside it sit vertically centred.
        builder.AddMarkupContent(9, "<span class=\"hidden sm:inline-block sm:align-middle sm:h-screen\" aria-hidden=\"true\">&#8203;</span>\r\n        ");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", " inline-block align-bottom bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-hidden shadow-xl transform transition-all sm:my-8 sm:align-middle sm:max-w-2xl sm:w-full sm:p-6");

        builder.OpenElement(12, "iframe");
        builder.AddAttribute(13, "class", "w-full rounded-md aspect-video");
        builder.AddAttribute(14, "src", EmbeddedUrl);
        builder.AddAttribute(15, "allow", "autoplay; fullscreen");
        builder.AddAttribute(16, "allowtransparency", "true");
        builder.AddAttribute(17, "frameborder", "0");
        builder.AddAttribute(18, "scrolling", "no");
        // The overload without a value adds the attribute with the value true.
        builder.AddAttribute(19, "msallowfullscreen");
        builder.CloseElement();

        builder.AddMarkupContent(20, "\r\n            ");

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "mt-5 sm:mt-6 sm:flex sm:justify-between");

        builder.OpenElement(23, "button");
        // With sm:order-2 here and sm:order-1 on Close, wider screens show Close on the left and
        // Learn More on the right, while narrow screens stack them in source order with Learn More
        // first.
        builder.AddAttribute(24, "onclick", EventCallback.Factory.Create(this, OpenLink));
        builder.AddAttribute(25, "type", "button");
        builder.AddAttribute(26, "class", "w-full sm:w-auto btn btn--dark sm:order-2");
        builder.AddContent(27, Localizer["Journal_LearnMore"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(28, "\r\n                ");

        builder.OpenElement(29, "button");
        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create(this, CloseModal));
        builder.AddAttribute(31, "type", "button");
        builder.AddAttribute(32, "class", "mt-3 sm:mt-0 w-full sm:w-auto btn btn--white sm:order-1");
        builder.AddContent(33, Localizer["Journal_Close"].Value);
        builder.CloseElement();

        // Closes the button row, panel, centering wrapper and dialog root, innermost first.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
