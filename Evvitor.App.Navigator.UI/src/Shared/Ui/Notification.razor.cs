/*
 * Draws a toast-style notification panel that always stays in the markup and is shown or hidden
 * through CSS classes, so the change can animate. The parent supplies the text, an optional icon,
 * up to two labelled buttons wired to its own callbacks, and colour names that are spliced into
 * utility class names. The Accept and Decline buttons only report clicks back to the parent. Only
 * the dismiss button changes visibility from inside this component.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class Notification : ComponentBase
{
    [Parameter] public string ButtonAcceptLabel { get; set; }
    [Parameter] public string ButtonAcceptStyle { get; set; } = "blue";
    [Parameter] public string ButtonDeclineLabel { get; set; }
    [Parameter] public string ButtonDeclineStyle { get; set; } = "light";
    /// <summary>
    /// Colour parameters go into class strings as bare names. The default "white" yields
    /// "bg-white-100", and IconColor "trueGray" yields "text-trueGray-400".
    /// </summary>
    [Parameter] public string BackgroundColor { get; set; } = "white";
    [Parameter] public RenderFragment Content { get; set; }
    [Parameter] public bool Dismissable { get; set; }
    [Parameter] public string DismissableIconColor { get; set; } = "trueGray";
    [Parameter] public string Icon { get; set; }
    [Parameter] public string IconColor { get; set; } = "trueGray";
    /// <summary>
    /// Chooses between the visible and hidden class sets. The parent sets it, and the dismiss
    /// button flips it locally.
    /// </summary>
    [Parameter] public bool IsVisible { get; set; }
    /// <summary>
    /// Init-only. When nothing is bound, the default callback makes the click do nothing.
    /// </summary>
    [Parameter] public EventCallback OnAcceptClicked { get; init; }
    [Parameter] public EventCallback OnDeclineClicked { get; init; }
    [Parameter] public string TextColor { get; set; } = "trueGray";
    [Parameter] public string Title { get; set; }
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// EventCallback runs the handler on the component that supplied it and re-renders that
    /// component afterwards.
    /// </summary>
    private async Task ClickHandlerAccept()
    {
        await OnAcceptClicked.InvokeAsync();
    }
    
    private async Task ClickHandlerDecline()
    {
        await OnDeclineClicked.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // In the hidden state the element stays in the tree but is shifted right, transparent,
        // invisible and ignores the pointer. This lets the panel's transition classes animate
        // between the two states.
        var visibilityClass = IsVisible
            ? "translate-x-0 opacity-100 pointer-events-auto visible"
            : "translate-x-8 opacity-0 pointer-events-none invisible";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "aria-live", "assertive");
        // The full-screen layer uses pointer-events-none so clicks pass through it. The panel
        // takes clicks again only while it is visible.
        builder.AddAttribute(2, "class", "pointer-events-none fixed inset-0 flex items-end px-4 py-6 pb-14 sm:items-end sm:p-4 sm:pb-16 z-10");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "flex w-full flex-col items-center space-y-4 sm:items-end");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "w-full max-w-sm overflow-hidden rounded-lg bg-" + BackgroundColor + "-100 shadow-lg ring-1 ring-trueGray-200 transition transform duration-300 ease-out " + visibilityClass);
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "p-4");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "flex items-start gap-x-2");

        // Icon is a bare icon name, so "check" becomes "fa-solid fa-check".
        if (Icon != null)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "flex-shrink-0 text-" + IconColor + "-400");
            builder.OpenElement(13, "i");
            builder.AddAttribute(14, "class", "fa-solid fa-" + Icon);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "w-0 flex-1 pt-0.5");

        if (Title != null)
        {
            builder.OpenElement(17, "p");
            builder.AddAttribute(18, "class", "text-sm font-medium text-trueGray-800");
            builder.AddContent(19, Title);
            builder.CloseElement();
        }

        if (Content != null)
        {
            builder.OpenElement(20, "p");
            builder.AddAttribute(21, "class", "mt-1 text-sm text-" + TextColor + "-600");
            builder.AddContent(22, Content);
            builder.CloseElement();
        }

        // The button row is emitted only when at least one label is set. Inside it, each button
        // depends on its own label: null hides it, while an empty string shows an empty button.
        if (ButtonAcceptLabel != null || ButtonDeclineLabel != null)
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "mt-2 flex gap-1");

            if (ButtonAcceptLabel != null)
            {
                builder.OpenElement(25, "button");
                builder.AddAttribute(26, "data-id", "AcceptButton");
                builder.AddAttribute(27, "type", "button");
                builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickHandlerAccept));
                builder.AddAttribute(29, "class", "btn btn--small btn--" + ButtonAcceptStyle);
                builder.AddContent(30, ButtonAcceptLabel);
                builder.CloseElement();
            }

            if (ButtonDeclineLabel != null)
            {
                builder.OpenElement(31, "button");
                builder.AddAttribute(32, "data-id", "DeclineButton");
                builder.AddAttribute(33, "type", "button");
                builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickHandlerDecline));
                builder.AddAttribute(35, "class", "btn btn--small btn--" + ButtonDeclineStyle);
                builder.AddContent(36, ButtonDeclineLabel);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // Closes the text column. The dismiss button sits beside it in the same flex row.
        builder.CloseElement();

        // The dismiss handler flips IsVisible on this component, and the callback factory
        // re-renders it with the hidden classes. The parent is not notified, and its next
        // parameter update sets IsVisible again.
        if (Dismissable)
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "flex flex-shrink-0");
            builder.OpenElement(39, "button");
            builder.AddAttribute(40, "data-id", "CloseButton");
            builder.AddAttribute(41, "type", "button");
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                IsVisible = !IsVisible;
            }));
            builder.AddAttribute(43, "class", "flex items-center justify-center text-center w-5 h-5 rounded transition-all duration-300 outline-none hover:bg-" + DismissableIconColor + "-200 focus:ring-2 focus:ring-" + DismissableIconColor + "-400 text-" + DismissableIconColor + "-400");
            builder.OpenElement(44, "span");
            builder.AddAttribute(45, "class", "sr-only");
            // Screen-reader-only label, because the visible content of the button is just an icon.
            builder.AddContent(46, (string)Localizer["Notification_Close"]);
            builder.CloseElement();
            builder.AddMarkupContent(47, "\r\n                                <i class=\"fa-solid fa-xmark\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the content row, padding wrapper, panel, column wrapper and full-screen layer.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
