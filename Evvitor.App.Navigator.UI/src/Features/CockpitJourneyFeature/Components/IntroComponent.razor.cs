/*
 * Renders an intro card: a 12rem-high image area, a text block clamped to six lines and a bottom
 * button. A non-empty ImageSrc chooses an image overlaid with a gradient, a User tag and static
 * carousel controls. Otherwise a tinted box with a subprocess kit icon is shown. Only ImageSrc and
 * Text come from the parent, and the rest of the card is fixed.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class IntroComponent : ComponentBase
{
    /// <summary>
    /// Both null and the empty string select the icon placeholder instead of an img element.
    /// </summary>
    [Parameter]
    public string ImageSrc { get; init; } = null!;

    [Parameter]
    public string Text { get; init; } = null!;

    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group flex flex-col relative bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] overflow-hidden");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "relative overflow-hidden w-full h-48");
        // The two branches use different sequence numbers (4–15 against 16). Switching between an
        // image and no image between renders therefore replaces the content rather than patching
        // it.
        if (!string.IsNullOrEmpty(ImageSrc))
        {
            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "class", "object-cover w-full h-full");
            builder.AddAttribute(6, "src", ImageSrc);
            builder.CloseElement();
            // Lays a black-to-transparent gradient over the bottom half of the image, beneath the
            // white controls added at sequence 15.
            builder.AddMarkupContent(7, "\r\n            <div class=\"absolute inset-x-0 h-1/2 bottom-0 bg-gradient-to-t from-black to-transparent\"></div>\r\n            ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "absolute top-4 left-4");
            // The Tag is given EnableStyles false together with its own ClassesOuter, which supply
            // a blurred translucent black background and white text.
            builder.OpenComponent<Tag>(10);
            builder.AddComponentParameter(11, "Title", "User");
            builder.AddComponentParameter(12, "EnableStyles", false);
            builder.AddComponentParameter(13, "ClassesOuter", "backdrop-blur-md bg-opacity-20 bg-black text-white");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n            ");
            // Previous and next buttons and three dot buttons are fixed markup. The first dot is
            // drawn larger and fully opaque, and the other two are smaller at half opacity.
            builder.AddMarkupContent(15, "<div class=\"absolute inset-x-0 bottom-0 p-2 flex justify-between items-center\"><button type=\"button\" class=\"text-white\"><i class=\"fas fa-fw fa-chevron-left\"></i></button>\r\n                <div class=\"flex items-center space-x-2\"><button type=\"button\" class=\"rounded-full bg-white w-2 h-2\"></button>\r\n                    <button type=\"button\" class=\"rounded-full bg-white w-1.5 h-1.5 opacity-50\"></button>\r\n                    <button type=\"button\" class=\"rounded-full bg-white w-1.5 h-1.5 opacity-50\"></button></div>\r\n                <button type=\"button\" class=\"text-white\"><i class=\"fas fa-fw fa-chevron-right\"></i></button></div>");
        }
        else
        {
            // Placeholder shown when there is no ImageSrc. It fills the same h-48 area, so the
            // card keeps the same height.
            builder.AddMarkupContent(16, "<div class=\"w-full h-full bg-blue-100 flex items-center justify-center\"><i class=\"fa-kit fa-evvitor-subprocess fa-2xl text-blue-600\"></i></div>");
        }
        builder.CloseElement();
        builder.AddMarkupContent(17, "\r\n    ");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "p-4 relative");
        builder.OpenElement(20, "p");
        builder.AddAttribute(21, "class", "text-sm text-trueGray-500 line-clamp-6");
        // Text is added as text content, so it is HTML-encoded rather than parsed as markup.
        // line-clamp-6 cuts it off visually after six lines.
        builder.AddContent(22, Text);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(23, "\r\n    ");

        // Fixed markup. mt-auto in the flex column pushes the button to the bottom of the card.
        builder.AddMarkupContent(24, "<button class=\"mt-auto w-full font-semibold text-sm px-4 py-2.5 bg-trueGray-200 hover:bg-trueGray-300 transition-all duration-300 text-center\">\r\n        Go to journal\r\n    </button>");
        builder.CloseElement();
    }
}
