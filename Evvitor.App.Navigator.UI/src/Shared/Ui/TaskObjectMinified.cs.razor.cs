/*
 * Renders a compact row for a graphic element: an icon box, the title with a tooltip showing the
 * same title, and a trailing chevron button. Before each render, ImageUrl and Type are derived
 * from Element through an image cache lookup that uses the navigation service's base URI, company
 * short name and tenant id. A non-empty Type selects an ImageIcon built from the element's type
 * data. Otherwise the row draws a Font Awesome icon tinted by Color.
 */
namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    using Fluxor;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
    using Evvitor.App.Navigator.UI.Resources;
    using Evvitor.App.Navigator.UI.Services;
    using Evvitor.App.Navigator.UI.Utils;
    using Evvitor.Base.Components;

    [Authorize]
    public class TaskObjectMinified : ComponentBase
    {
        [Parameter]
        public string? Color { get; set; }
        [Parameter]
        public GraphicElement? Element { get; set; }
        [Parameter]
        public string? Icon { get; set; }
        [Parameter]
        public string? ImageUrl { get; set; }
        [Parameter]
        public string? Title { get; set; }
        /// <summary>
        /// Type is empty when Element is null or has no type, and it decides which icon branch
        /// renders.
        /// </summary>
        private string Type { get; set; }

        [Inject]
        private IDateService DateService { get; set; } = null!;
        [Inject]
        private INavigationService NavigationService { get; set; } = null!;
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject]
        private IDispatcher Dispatcher { get; set; } = null!;

        protected override void OnParametersSet()
        {
            // This runs on every parameter set and replaces any ImageUrl the parent passed; it
            // becomes an empty string when Element is null or the lookup returns null, and 60 and
            // 60 are passed through to GetFromImageCache as given.
            ImageUrl = Element?.GetFromImageCache(NavigationService.BaseUri, NavigationService.GetCompanyShortName(), NavigationService.GetTenantId(false), 60, 60) ?? string.Empty;
            Type = Element?.Type ?? string.Empty;
            base.OnParametersSet();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "group relative overflow-hidden flex items-center justify-between p-2 rounded-md hover:bg-trueGray-100 transition-all");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "relative flex justify-between items-center w-full");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "flex items-center space-x-4 flex-1 overflow-hidden");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "w-14 h-10 flex-shrink-0");
            // A non-empty Type can only come from a non-null Element, so Element can be
            // dereferenced in this branch.
            if (!string.IsNullOrWhiteSpace(Type))
            {
                builder.OpenComponent<ImageIcon>(8);
                builder.AddComponentParameter(9, "HoverText", Element.TypeName);
                builder.AddComponentParameter(10, "TypeId", Type);
                builder.AddComponentParameter(11, "BpmnTypeId", Element.BpmnType);
                builder.AddComponentParameter(12, "ImageUrl", ImageUrl);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(13, "div");
                // Example: Color "blue" and Icon "check" give a box with "bg-blue-100" and an icon
                // with "fas fa-check text-blue-500".
                builder.AddAttribute(14, "class", "lg:text-xl w-full h-full flex items-center justify-center flex-shrink-0 rounded bg-" + Color + "-100 cursor-pointer");
                builder.OpenElement(15, "i");
                builder.AddAttribute(16, "class", "fas fa-" + Icon + " text-" + Color + "-500");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            // This keeps the whitespace text between the icon box and the title block.
            builder.AddMarkupContent(17, "\r\n            ");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "relative overflow-hidden");
            builder.OpenComponent<PopperTooltip>(20);
            // The same Title appears both as the truncated heading and in the tooltip, so a title
            // cut off by truncate can still be read in full.
            builder.AddAttribute(21, "Reference", (RenderFragment)(referenceBuilder =>
            {
                referenceBuilder.OpenElement(22, "h4");
                referenceBuilder.AddAttribute(23, "class", "w-full leading-tight text-sm font-bold truncate hover:underline cursor-pointer");
                referenceBuilder.AddContent(24, Title);
                referenceBuilder.CloseElement();
            }));
            builder.AddAttribute(25, "ToolTip", (RenderFragment)(toolTipBuilder => toolTipBuilder.AddContent(26, Title)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n        ");
            // This is static markup, and this component attaches no click handler to the button.
            builder.AddMarkupContent(28, "<button type=\"button\" class=\"relative shrink-0 ml-4 text-trueGray-300 group-hover:text-trueGray-500 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300\"><i class=\"fas fa-fw fa-chevron-right\"></i></button>");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
