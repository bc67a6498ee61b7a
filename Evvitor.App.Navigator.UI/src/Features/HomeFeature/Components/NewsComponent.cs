/*
 * Renders a static news banner on a blue gradient. An image card with carousel-style dots sits
 * beside a text column holding a yellow Tag labelled News, a fixed headline and paragraph, a
 * read-more button and left/right arrow boxes. The layout stacks vertically on small screens and
 * becomes a row at the lg breakpoint. Only the Tag is a component; everything else is emitted as
 * literal markup, so nothing in the banner changes between renders.
 */
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.Base.Components;
using Microsoft.Extensions.Localization;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components
{
    /// <summary>
    /// Takes no parameters and keeps no state, so every render produces the same markup.
    /// </summary>
    [Authorize]
    public class NewsComponent : ComponentBase
    {
        [Inject]
        private IDateService DateService { get; set; }
        [Inject]
        private INavigationService NavigationService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Four elements are opened as frames; the image card and the text blocks go in as prebuilt
        /// markup strings inside them.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "bg-gradient-to-r from-blue-800 to-blue-600");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "container");
            __builder.OpenElement(4, "div");
            // Stacks the image above the text on small screens; from lg on they sit side by side
            // with wide spacing.
            __builder.AddAttribute(5, "class", "flex flex-col lg:flex-row lg:space-x-16");
            // The image card takes a third of the width at lg. Below lg it is shifted up by
            // translate-y-8 to overlap the gradient's top edge. At lg its height is pinned to
            // 500px and it is scaled slightly taller. The five dots imitate a carousel indicator
            // with the first one enlarged.
            __builder.AddMarkupContent(6, "<div class=\"lg:w-1/3\"><div class=\"relative rounded-md overflow-hidden lg:scale-y-110 w-full h-56 lg:h-full lg:min-h-[500px] lg:max-h-[500px] -translate-y-8 lg:translate-y-0 max-w-sm lg:max-w-none shadow-2xl\"><img class=\"w-full h-full object-cover\" src=\"https://media.example/shared/home08.jpg\">\r\n                    <div class=\"absolute scale-y-90 bottom-4 left-0 right-0 flex space-x-1 justify-center items-center\"><span class=\"bg-white rounded-full w-2 h-2\"></span>\r\n                        <span class=\"bg-white bg-opacity-50 rounded-full w-1 h-1\"></span>\r\n                        <span class=\"bg-white bg-opacity-50 rounded-full w-1 h-1\"></span>\r\n                        <span class=\"bg-white bg-opacity-50 rounded-full w-1 h-1\"></span>\r\n                        <span class=\"bg-white bg-opacity-50 rounded-full w-1 h-1\"></span></div></div></div>\r\n            ");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "flex flex-col items-start lg:w-2/3 pt-8 lg:pt-16 pb-4 md:justify-between");
            // Title and Color are passed as literal strings rather than through the localizer, so
            // they render the same in every culture.
            __builder.OpenComponent<Tag>(9);
            __builder.AddComponentParameter(10, "Title", "News");
            __builder.AddComponentParameter(11, "Color", "yellow");
            __builder.CloseComponent();
            __builder.AddMarkupContent(12, "\r\n\r\n                ");
            // The headline and paragraph are fixed text; line-clamp-4 cuts the paragraph to four
            // lines. The read-more button carries no onclick attribute, so clicking it raises no
            // component event.
            __builder.AddMarkupContent(13, "<div><h3 class=\"text-white font-bold text-3xl leading-tight mt-4\">Generate Leads and Opportunities</h3>\r\n                    <p class=\"text-white lg:max-w-xl line-clamp-4\">Der Risiko-Score ist das Ergebnis Ihrer Analyse,\r\n                        berechnet durch\r\n                        Multiplikation des Risk Impact\r\n                        Ratings mit der Risk Probability. Es ist die quantifizierbare Zahl, die es dem Schlüsselpersonal\r\n                        ermöglicht, schnell und sicher Entscheidungen bezüglich der Risiken zu treffen. </p>\r\n                    <button type=\"button\" class=\"p-1 inline-flex space-x-2 items-center justify-center text-sm leading-4 rounded transition-all duration-300 mt-4 focus:outline-none focus:ring-2 focus:ring-white text-white font-semibold\"><span>Read more</span>\r\n                        <i class=\"mr-2 fas fa-chevron-right\"></i></button></div>\r\n\r\n                ");
            // The arrow boxes are plain divs with icons and no handlers, styled as carousel
            // navigation.
            __builder.AddMarkupContent(14, "<div class=\"flex items-center space-x-1 mt-4\"><div class=\"w-6 h-6 rounded bg-black bg-opacity-50 flex items-center justify-center\"><i class=\"fas fa-chevron-left text-white text-sm\"></i></div>\r\n                    <div class=\"w-6 h-6 rounded bg-black bg-opacity-50 flex items-center justify-center\"><i class=\"fas fa-chevron-right text-white text-sm\"></i></div></div>");
            // Closes the text column, the flex row, the container and the gradient wrapper, in
            // that order.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
