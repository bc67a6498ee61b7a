/*
 * Renders a loading placeholder for an access-information list. A grey header row shows localized
 * column labels, followed by seven pulsing rows of grey bars and circles laid out on the same
 * grid. The tree is built directly with RenderTreeBuilder calls, so every OpenElement must be
 * matched by a CloseElement in nesting order. The sequence numbers are fixed literals that Blazor
 * uses to match frames between renders.
 */
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components
{
    /// <summary>
    /// Has no parameters or state, so its output depends only on the localizer and the current UI
    /// culture.
    /// </summary>
    [Authorize]
    public class AccessInformationTabSkeleton : ComponentBase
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
        /// Sequence numbers must stay constant per call site; replacing them with computed values
        /// would defeat Blazor's render diffing.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            // Four-column grid: the name label fills the first column, and the nested six-column
            // grid below spans the other three.
            __builder.AddAttribute(1, "class", "bg-trueGray-100 py-2.5 px-1 mb-1 grid gap-8 xl:gap-16 items-center grid-cols-4");
            __builder.OpenElement(2, "label");
            __builder.AddAttribute(3, "class", "text-left text-sm font-semibold pl-12");
            // The localizer indexer yields a LocalizedString; the cast takes its text, which is
            // the key name itself when no resource matches.
            __builder.AddContent(4, (string)Localizer["Home_Name"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(5, "\r\n    ");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "grid gap-4 col-span-3 grid-cols-6");
            __builder.OpenElement(8, "label");
            __builder.AddAttribute(9, "class", "text-left text-sm font-semibold truncate");
            __builder.AddContent(10, (string)Localizer["Home_Type"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n        ");
            __builder.OpenElement(12, "label");
            __builder.AddAttribute(13, "class", "text-left text-sm font-semibold truncate");
            __builder.AddContent(14, (string)Localizer["Home_StateTime"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(15, "\r\n        ");
            __builder.OpenElement(16, "label");
            __builder.AddAttribute(17, "class", "text-left text-sm font-semibold truncate");
            __builder.AddContent(18, (string)Localizer["Home_Author"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(19, "\r\n        ");
            __builder.OpenElement(20, "label");
            __builder.AddAttribute(21, "class", "text-left text-sm font-semibold truncate");
            __builder.AddContent(22, (string)Localizer["Home_Responsible"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(23, "\r\n        ");
            __builder.OpenElement(24, "label");
            __builder.AddAttribute(25, "class", "text-left text-sm font-semibold truncate");
            __builder.AddContent(26, (string)Localizer["Home_Modified"]);
            __builder.CloseElement();
            // The sixth cell is an empty label, so the header keeps six columns matching the
            // placeholder rows' button-group column.
            __builder.AddMarkupContent(27, "\r\n        <label class=\"text-left text-sm font-semibold truncate\"></label>");
            // Closes the six-column grid and then the header row before the loop, so the
            // placeholder rows become siblings of the header rather than its children.
            __builder.CloseElement();
            __builder.CloseElement();
            // Seven identical rows; changing the bound only changes how many rows appear. Reusing
            // sequence 28 on every pass is valid because the frames are emitted as a sibling list.
            for (int i = 0; i < 7; i++)
            {
                // Each row mirrors the header grid: an icon square and a name bar, then five text
                // bars and a group of five circles. The animate-pulse class makes the whole row
                // pulse while data loads.
                __builder.AddMarkupContent(28, "<div class=\"divide-y divide-trueGray-200\"><div class=\"py-1 px-1 grid gap-8 xl:gap-16 items-center grid-cols-4 animate-pulse\"><div class=\"flex items-center space-x-2\"><div class=\"w-10 h-10 rounded bg-trueGray-200\"></div>\r\n                <div class=\"w-1/2 h-4 rounded-full bg-trueGray-200\"></div></div>\r\n            <div class=\"grid items-center gap-4 col-span-3 grid-cols-6\"><div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                <div class=\"flex flex-shrink-0 items-center justify-end space-x-2\"><div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                    <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                    <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                    <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                    <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div></div></div></div></div>");
            }
        }
    }
}
