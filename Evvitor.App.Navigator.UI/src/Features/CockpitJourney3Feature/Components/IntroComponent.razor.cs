/*
 * Renders an intro card with a fixed-height media area at the top, a text block and a full-width
 * button at the bottom. When ImageSrc is set, the media area shows the image with a dark bottom
 * gradient, a tag in the top-left corner and carousel-style arrows and dots. Otherwise it shows a
 * tinted placeholder with an icon. Text is clamped to six lines. The component holds no state and
 * binds no events, so its output depends only on ImageSrc and Text.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.Lists;
using Microsoft.Extensions.Localization;
using Evvitor.Service.Profile.Client;
using Evvitor.Service.Search.Client;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

[Authorize]
public class IntroComponent : ComponentBase
{
    #region Properties

    /// <summary>
    /// Null and empty values are treated alike and both select the placeholder branch.
    /// </summary>
    [Parameter]
    public string ImageSrc { get; init; }

    [Parameter]
    public string Text { get; init; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group flex flex-col relative bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px] overflow-hidden");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "relative overflow-hidden w-full h-48");

        // The two branches use separate sequence ranges, 4 to 15 and 16, so switching between
        // image and placeholder never reuses a sequence number for different content.
        if (!string.IsNullOrEmpty(ImageSrc))
        {
            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "class", "object-cover w-full h-full");
            builder.AddAttribute(6, "src", ImageSrc);
            builder.CloseElement();
            // The gradient covers the lower half of the image from black to transparent, which
            // keeps the white overlay controls at the bottom readable.
            builder.AddMarkupContent(7, "\r\n            <div class=\"absolute inset-x-0 h-1/2 bottom-0 bg-gradient-to-t from-black to-transparent\"></div>\r\n            ");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "absolute top-4 left-4");
            // The tag shows a fixed title, not one taken from a parameter. EnableStyles is false
            // so that the blurred translucent classes in ClassesOuter set its look.
            builder.OpenComponent<Evvitor.Base.Components.Tag>(10);
            builder.AddComponentParameter(11, "Title", "Benutzer");
            builder.AddComponentParameter(12, "EnableStyles", false);
            builder.AddComponentParameter(13, "ClassesOuter", "backdrop-blur-md bg-opacity-20 bg-black text-white");
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(14, "\r\n            ");
            // These arrows and dots are plain markup. This component attaches no handlers to them
            // and never changes which dot is highlighted; the first dot stays larger and fully
            // opaque.
            builder.AddMarkupContent(15,
                "<div class=\"absolute inset-x-0 bottom-0 p-2 flex justify-between items-center\"><button type=\"button\" class=\"text-white\"><i class=\"fas fa-fw fa-chevron-left\"></i></button>\r\n"
                + "                <div class=\"flex items-center space-x-2\"><button type=\"button\" class=\"rounded-full bg-white w-2 h-2\"></button>\r\n"
                + "                    <button type=\"button\" class=\"rounded-full bg-white w-1.5 h-1.5 opacity-50\"></button>\r\n"
                + "                    <button type=\"button\" class=\"rounded-full bg-white w-1.5 h-1.5 opacity-50\"></button></div>\r\n"
                + "                <button type=\"button\" class=\"text-white\"><i class=\"fas fa-fw fa-chevron-right\"></i></button></div>");
        }
        else
        {
            // The placeholder fills the whole h-48 media box, so the card height stays the same
            // with or without an image.
            builder.AddMarkupContent(16, "<div class=\"w-full h-full bg-blue-100 flex items-center justify-center\"><i class=\"fa-kit fa-evvitor-subprocess fa-2xl text-blue-600\"></i></div>");
        }

        builder.CloseElement();

        builder.AddMarkupContent(17, "\r\n    ");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "p-4 relative");
        builder.OpenElement(20, "p");
        // line-clamp-6 cuts longer Text to six visible lines; a null Text renders an empty
        // paragraph.
        builder.AddAttribute(21, "class", "text-sm text-trueGray-500 line-clamp-6");
        builder.AddContent(22, Text);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(23, "\r\n    ");
        // Because the outer div is a flex column, mt-auto pushes this button to the bottom of the
        // card. Its label is fixed markup and it has no click binding here.
        builder.AddMarkupContent(24, "<button class=\"mt-auto w-full font-semibold text-sm px-4 py-2.5 bg-trueGray-200 hover:bg-trueGray-300 transition-all duration-300 text-center\">\r\n        Zum Journal\r\n    </button>");

        builder.CloseElement();
    }

    #endregion
}
