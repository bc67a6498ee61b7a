/*
 * Renders a coloured alert box with an icon, a title, optional body content and an optional
 * dismiss button, building the render tree by hand. The Color value is spliced into the colour
 * class names of the box and the button, and Icon is appended to the icon's classes.
 * BuildRenderTree opens the two outer divs, has RenderMessage and RenderDismissButton fill them,
 * and then closes both, so each helper must close every element it opens. Each helper uses its own
 * fixed range of sequence numbers, so showing or hiding the button leaves the message's numbering
 * unchanged.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class Alert : ComponentBase
{
    [Parameter]
    public string Color { get; set; }

    [Parameter]
    public RenderFragment Content { get; init; }

    [Parameter]
    public bool Dismissable { get; set; }

    [Parameter]
    public string Icon { get; set; }

    [Parameter]
    public EventCallback OnDismiss { get; init; }

    [Parameter]
    public string Title { get; set; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With Color "red" the class becomes "mt-2 rounded-md bg-red-50 text-red-600 p-3".
        builder.AddAttribute(1, "class", "mt-2 rounded-md bg-" + Color + "-50 text-" + Color + "-600 p-3");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-start justify-between gap-4");

        RenderMessage(builder);

        if (Dismissable)
        {
            RenderDismissButton(builder);
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderMessage(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex items-center gap-2");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "flex-shrink-0 inline-flex");
        builder.OpenElement(8, "i");
        builder.AddAttribute(9, "class", "fa-solid " + Icon);
        builder.CloseElement();
        builder.CloseElement();

        // Whitespace between the icon and the text block, matching the spacing of hand-written
        // markup.
        builder.AddMarkupContent(10, "\r\n            ");

        builder.OpenElement(11, "div");
        builder.OpenElement(12, "p");
        builder.AddAttribute(13, "class", "text-sm font-semibold leading-tight");
        builder.AddContent(14, Title);
        builder.CloseElement();

        // Without Content the body div is left out entirely and only the title paragraph is
        // rendered.
        if (Content is not null)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "text-sm leading-tight");
            builder.AddContent(17, Content);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderDismissButton(RenderTreeBuilder builder)
    {
        builder.OpenElement(18, "button");
        builder.AddAttribute(19, "type", "button");
        builder.AddAttribute(20, "data-id", "dismiss-alert");
        // Adapts the parameterless OnDismiss to the MouseEventArgs signature of the click event,
        // with this component as receiver.
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDismiss));
        builder.AddAttribute(22, "class", "flex-shrink-0 transition-all duration-300 inline-flex items-center justify-center rounded w-6 h-6 hover:bg-" + Color + "-100 ring-2 ring-transparent outline-none focus:ring-" + Color + "-600");

        builder.OpenElement(23, "span");
        builder.AddAttribute(24, "class", "sr-only");
        // Screen-reader-only label, since the visible content of the button is just the icon.
        builder.AddContent(25, Localizer["Alert_Close"]);
        builder.CloseElement();

        builder.AddMarkupContent(26, "\r\n                <i class=\"fa-solid fa-xmark\"></i>");
        builder.CloseElement();
    }
}
