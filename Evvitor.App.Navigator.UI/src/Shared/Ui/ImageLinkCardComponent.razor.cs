/*
 * Renders a card with three anchors (the image, the title and description, and a localized
 * read-more footer), all pointing at TargetUrl and opening in a new tab. BuildRenderTree writes
 * the markup by hand. For each anchor it calls AddExternalLinkAttributes, which writes the shared
 * href, target, rel and class attributes using four consecutive sequence numbers. Title and
 * description are cut short on screen, but a tooltip or a title attribute shows their full text on
 * hover.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    [Authorize]
    public class ImageLinkCardComponent : ComponentBase
    {
        [Parameter]
        public string ImageUrl { get; init; }

        [Parameter]
        public string TargetUrl { get; init; }

        [Parameter]
        public string Text { get; init; }

        [Parameter]
        public string Title { get; init; }

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Falls back to the bundled world image when ImageUrl is null or empty, so the img never
        /// gets an empty src.
        /// </summary>
        private string ImgSrc
        {
            get
            {
                if (!string.IsNullOrEmpty(ImageUrl))
                {
                    return ImageUrl;
                }
                return "/assets/images/world.jpg";
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals per source position so the renderer can diff frames
        /// consistently between renders. They must stay unique and increasing within this builder,
        /// and any edit must keep the gaps reserved for helper calls.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "sy-card relative bg-white shadow-lg rounded-lg flex flex-col transition-all duration-300 hover:shadow-xl outline-none hover:-translate-y-0.5 hover:z-[1] focus-within:z-[1] focus-within:ring focus-within:ring-trueGray-200");

            // Image area
            builder.OpenElement(2, "a");
            // Uses sequences 3 through 6 for href, target, rel and class, which is why the img
            // opens at 7.
            AddExternalLinkAttributes(builder, 3, "sy-card-image group rounded-t-lg relative h-44 flex-shrink-0 outline-none overflow-hidden");
            builder.OpenElement(7, "img");
            builder.AddAttribute(8, "class", "w-full h-full object-cover object-center group-hover:scale-[1.05] origin-center transition-all duration-300");
            builder.AddAttribute(9, "src", ImgSrc);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n    ");

            // Content area
            builder.OpenElement(11, "a");
            // Takes sequences 12 to 15, so the tooltip component starts at 16.
            AddExternalLinkAttributes(builder, 12, "sy-card-content cursor-pointer px-4 sm:px-8 pt-4 md:px-6 lg:px-8 flex-1 outline-none group");
            builder.OpenComponent<PopperTooltip>(16);
            builder.AddComponentParameter(17, "ReferenceClasses", "truncate block");
            // The visible reference is a single truncated line of Title. The ToolTip fragment at
            // sequence 22 repeats the same Title so a long title can still be read in full.
            builder.AddAttribute(18, "Reference", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.OpenElement(19, "p");
                titleBuilder.AddAttribute(20, "class", "text-base mb-1 font-semibold text-trueGray-800 leading-tight truncate group-focus:underline");
                titleBuilder.AddContent(21, Title);
                titleBuilder.CloseElement();
            }));
            builder.AddAttribute(22, "ToolTip", (RenderFragment)(tipBuilder => tipBuilder.AddContent(23, Title)));
            builder.CloseComponent();
            builder.AddMarkupContent(24, "\r\n        ");
            builder.OpenElement(25, "p");
            builder.AddAttribute(26, "class", "text-trueGray-500 text-sm line-clamp-2");
            // The description is clamped to two lines, so the native title attribute carries the
            // whole Text as a hover hint.
            builder.AddAttribute(27, "title", Text);
            builder.AddContent(28, Text);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n    ");

            // Footer
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "sy-card-footer px-4 sm:px-8 md:px-6 lg:px-8 pb-6 flex justify-end items-center mt-8");
            builder.OpenElement(32, "a");
            // Takes sequences 33 to 36, and the localized read-more label follows at 37.
            AddExternalLinkAttributes(builder, 33, "text-xs uppercase text-trueGray-400");
            builder.AddContent(37, (string)Localizer["Home_ReadMore"]);
            builder.AddMarkupContent(38, "\r\n            <i class=\"fas fa-arrow-right\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Writes attributes at sequence, sequence+1, sequence+2 and sequence+3, so callers must
        /// leave that range free; for example, passing 3 fills 3 to 6. The noreferrer value keeps
        /// the opened page from receiving the referrer, and nofollow tells crawlers not to follow
        /// the link.
        /// </summary>
        private void AddExternalLinkAttributes(RenderTreeBuilder builder, int sequence, string cssClass)
        {
            builder.AddAttribute(sequence, "href", TargetUrl);
            builder.AddAttribute(sequence + 1, "target", "_blank");
            builder.AddAttribute(sequence + 2, "rel", "nofollow noreferrer");
            builder.AddAttribute(sequence + 3, "class", cssClass);
        }
    }
}
