/*
 * Renders a loading placeholder shaped like the evaluation widget table. The header row holds
 * eight cells: blank cells at both ends around six localized column titles. The body holds seven
 * pulsing rows, also of eight cells, so columns line up with the header. Elements are opened and
 * closed by hand with RenderTreeBuilder, so the open and close calls must stay balanced and in
 * nesting order.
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
    /// Has no parameters or state; only the localizer and the current UI culture affect the output.
    /// </summary>
    [Authorize]
    public class EvaluationWidgetListSkeleton : ComponentBase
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
        /// Builds the frames in document order; the closing calls at the end unwind the five
        /// elements still open after the rows.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The scroll wrapper and inline-block inner div let the fixed-layout table grow wider
            // than its container without pushing out the page.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "overflow-x-auto");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "inline-block min-w-full");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "overflow-hidden");
            __builder.OpenElement(6, "table");
            __builder.AddAttribute(7, "class", "min-w-full table-fixed");
            __builder.OpenElement(8, "thead");
            __builder.AddAttribute(9, "class", "bg-trueGray-100");
            __builder.OpenElement(10, "tr");
            // A blank spacer header over the icon column; &nbsp; keeps the cell from collapsing to
            // zero height.
            __builder.AddMarkupContent(11, "<th scope=\"col\" class=\"relative w-12 px-6 sm:w-16 sm:px-8\">&nbsp;</th>\r\n                        ");
            __builder.OpenElement(12, "th");
            __builder.AddAttribute(13, "scope", "col");
            // Only the name column gets a fixed 300px width; with table-fixed, the remaining
            // columns share the leftover width.
            __builder.AddAttribute(14, "class", "w-[300px] py-2 pr-3 text-left text-sm font-semibold");
            // The cast takes the localized text, which is the key itself when the resource is
            // missing.
            __builder.AddContent(15, (string)Localizer["Home_Name"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(16, "\r\n                        ");
            __builder.OpenElement(17, "th");
            __builder.AddAttribute(18, "scope", "col");
            __builder.AddAttribute(19, "class", "px-3 py-2 text-left text-sm font-semibold");
            __builder.AddContent(20, (string)Localizer["Home_Type"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(21, "\r\n                        ");
            __builder.OpenElement(22, "th");
            __builder.AddAttribute(23, "scope", "col");
            __builder.AddAttribute(24, "class", "px-3 py-2 text-left text-sm font-semibold");
            __builder.AddContent(25, (string)Localizer["Home_StateTime"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(26, "\r\n                        ");
            __builder.OpenElement(27, "th");
            __builder.AddAttribute(28, "scope", "col");
            __builder.AddAttribute(29, "class", "px-3 py-2 text-left text-sm font-semibold");
            __builder.AddContent(30, (string)Localizer["Home_Author"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(31, "\r\n                        ");
            __builder.OpenElement(32, "th");
            __builder.AddAttribute(33, "scope", "col");
            __builder.AddAttribute(34, "class", "px-3 py-2 text-left text-sm font-semibold");
            __builder.AddContent(35, (string)Localizer["Home_Responsible"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(36, "\r\n                        ");
            __builder.OpenElement(37, "th");
            __builder.AddAttribute(38, "scope", "col");
            __builder.AddAttribute(39, "class", "px-3 py-2 text-left text-sm font-semibold");
            __builder.AddContent(40, (string)Localizer["Home_Modified"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(41, "\r\n                        ");
            // The trailing blank header sits over the button column and brings the header to eight
            // cells, matching each row's eight td elements.
            __builder.AddMarkupContent(42, "<th scope=\"col\" class=\"relative px-3 py-2\">&nbsp;</th>");
            // Closes the header row, then thead, before tbody opens, so the body is a sibling of
            // the head inside the table.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(43, "\r\n                ");
            __builder.OpenElement(44, "tbody");
            __builder.AddAttribute(45, "class", "divide-y divide-gray-200 bg-white");
            // Seven placeholder rows; reusing sequence 46 on each iteration is allowed because the
            // rows form a sibling list.
            for (int i = 0; i < 7; i++)
            {
                // Row layout: an icon square, six full-width text bars under the six titled
                // columns, and three circles right-aligned in the last cell, all pulsing via
                // animate-pulse.
                __builder.AddMarkupContent(46, "<tr class=\"animate-pulse\"><td class=\"whitespace-nowrap py-1.5 pr-3 w-10\"><div class=\"w-10 h-10 rounded bg-trueGray-200\"></div></td>\r\n                            <td class=\"whitespace-nowrap py-1.5 pr-3 text-sm\"><div class=\"w-full h-4 rounded-full bg-trueGray-200\"></div></td>\r\n                            <td class=\"whitespace-nowrap px-3 py-1.5 text-sm\"><div class=\"w-full h-4 rounded-full bg-trueGray-200\"></div></td>\r\n                            <td class=\"whitespace-nowrap px-3 py-1.5 text-sm\"><div class=\"w-full h-4 rounded-full bg-trueGray-200\"></div></td>\r\n                            <td class=\"whitespace-nowrap px-3 py-1.5 text-sm\"><div class=\"w-full h-4 rounded-full bg-trueGray-200\"></div></td>\r\n                            <td class=\"whitespace-nowrap px-3 py-1.5 text-sm\"><div class=\"w-full h-4 rounded-full bg-trueGray-200\"></div></td>\r\n                            <td class=\"whitespace-nowrap px-3 py-1.5 text-sm\"><div class=\"w-full h-4 rounded-full bg-trueGray-200\"></div></td>\r\n                            <td class=\"whitespace-nowrap px-3 py-1.5\"><div class=\"flex flex-shrink-0 items-center justify-end space-x-2\"><div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                                    <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                                    <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div></div></td></tr>");
            }
            // Closes tbody, table and the three wrapper divs in reverse order of opening. There
            // must be exactly five closes, or the render tree is left unbalanced.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
