/*
 * Renders the fixed-width left panel of the orchestration page: an Overview card holding an
 * add-action button, a running-processes list with a search box and two filter dropdowns, and a
 * process status bar chart. Apart from the TextFilter and Dropdown components, everything is
 * literal markup, so the texts, percentages, badges and chart counts are the same on every render.
 * The card scrolls inside itself when its content is taller than the space it is given.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.ProcessOrchestrationJourneyFeature.Components;

[Authorize]
public class SideBarComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The width is 300px, or 400px from lg; flex-shrink-0 keeps the parent's flex row from
        // squeezing it.
        builder.AddAttribute(1, "class", "w-[300px] lg:w-[400px] flex-shrink-0");
        builder.OpenElement(2, "div");
        // items-start keeps the card below from stretching to the full height, so it sizes to its
        // content up to its own max height.
        builder.AddAttribute(3, "class", "flex items-start h-full overflow-hidden");
        builder.OpenElement(4, "div");
        // max-h-[95%] with overflow-y-auto makes the card scroll internally once its content
        // exceeds 95% of the wrapper's height; overscroll-contain stops that scroll from carrying
        // over to the page.
        builder.AddAttribute(5, "class", "w-full max-h-[95%] bg-white rounded-md p-4 overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");

        // Header row with the title on the left and a chevron icon on the right, spread apart by
        // justify-between.
        builder.AddMarkupContent(6, "<div class=\"flex items-center justify-between mb-4\"><p class=\"text-lg font-bold\">Overview</p>\r\n                <i class=\"fas fa-fw fa-chevron-left text-trueGray-500\"></i></div>\r\n            ");
        // The whole button, icon and label form one markup frame, so Blazor compares it as a
        // single string and never diffs inside it.
        builder.AddMarkupContent(7, "<button class=\"mb-1 text-blue-600 rounded px-2 py-3 flex w-full items-center justify-center transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\"><div class=\"flex items-center space-x-2\"><i class=\"fas fa-plus\"></i> <span class=\"text-sm font-medium\">Add a new process action</span></div></button>\r\n            ");
        // Hint text, then a one-pixel grey rule with vertical margin that separates the add
        // section from the process list.
        builder.AddMarkupContent(8, "<p class=\"text-trueGray-500 text-sm\">Search and start a new process action</p>\r\n\r\n            <div class=\"h-px bg-trueGray-200 my-6\"></div>\r\n\r\n            ");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "flex flex-col space-y-3");
        builder.AddMarkupContent(11, "<p class=\"font-bold\">My running processes</p>\r\n\r\n                ");

        // The search box and the Status and Owner dropdowns stack in a column below md and line up
        // in one row from md, pushed apart by justify-between.
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex flex-col space-y-1 md:flex-row md:space-y-0 md:space-x-1 md:items-center md:justify-between");
        builder.OpenComponent<TextFilter>(14);
        builder.AddComponentParameter(15, "Placeholder", "Search…");
        builder.CloseComponent();
        builder.AddMarkupContent(16, "\r\n                    ");
        // Works like the filter bar's helper: each call yields its own fragment, added as one
        // frame, so its inner numbering starts at 0 without clashing.
        builder.AddContent(17, FilterDropdown("Status"));
        builder.AddMarkupContent(18, "\r\n                    ");
        builder.AddContent(19, FilterDropdown("Owner"));
        builder.CloseElement();

        builder.AddMarkupContent(20, "\r\n\r\n                ");
        // Four process buttons, each with a name on the left and a coloured badge plus a
        // percentage on the right: red Overdue, green On time, amber Due. Only the second uses
        // blue text and a blue ring instead of grey.
        builder.AddMarkupContent(21, "<div class=\"flex flex-col space-y-1\"><button class=\"text-trueGray-500 rounded px-2 py-3 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\"><span class=\"font-semibold\">Manage opportunities</span>\r\n                        <div class=\"flex items-center space-x-2\"><span class=\"rounded text-xs px-1.5 py-0.5 bg-red-500 text-white\">Overdue</span>\r\n                            <span class=\"font-medium text-sm\">20%</span></div></button>\r\n                    <button class=\"text-blue-600 rounded px-2 py-3 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-blue-600 outline-none hover:ring-blue-700 focus:ring-2 focus:!ring-blue-700\"><span class=\"font-semibold\">Manage customer order</span>\r\n                        <div class=\"flex items-center space-x-2\"><span class=\"rounded text-xs px-1.5 py-0.5 bg-green-500 text-white\">On time</span>\r\n                            <span class=\"font-medium text-sm\">70%</span></div></button>\r\n                    <button class=\"text-trueGray-500 rounded px-2 py-3 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\"><span class=\"font-semibold\">Order a rental car</span>\r\n                        <div class=\"flex items-center space-x-2\"><span class=\"rounded text-xs px-1.5 py-0.5 bg-amber-500 text-white\">Due</span>\r\n                            <span class=\"font-medium text-sm\">20%</span></div></button>\r\n                    <button class=\"text-trueGray-500 rounded px-2 py-3 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\"><span class=\"font-semibold\">Book absence</span>\r\n                        <div class=\"flex items-center space-x-2\"><span class=\"rounded text-xs px-1.5 py-0.5 bg-amber-500 text-white\">Due</span>\r\n                            <span class=\"font-medium text-sm\">20%</span></div></button></div>");
        // Closes the running-processes column; the filter row was already closed above.
        builder.CloseElement();

        // Second separator, between the process list and the status chart.
        builder.AddMarkupContent(22, "\r\n\r\n            <div class=\"h-px bg-trueGray-200 my-6\"></div>\r\n\r\n            ");
        // Three quarter-width bars spread by justify-around; their heights are literal inline
        // styles, 9rem, 3.5rem and 2rem, written next to the literal counts 20, 5 and 2, so
        // nothing here derives one from the other.
        builder.AddMarkupContent(23, "<div><p class=\"font-bold mb-3\">Process status overview</p>\r\n\r\n                <div class=\"rounded bg-trueGray-100 overflow-hidden\"><div class=\"relative flex justify-around px-2 pt-4 pb-1\"><div class=\"w-1/4 cursor-pointer transition-all relative flex flex-col justify-end items-center\"><div style=\"height: 9rem;\" class=\"flex items-start justify-center rounded-t w-full p-1 bg-green-500\"><span class=\"text-white text-xs font-medium\">20</span></div>\r\n                            <span class=\"text-xs whitespace-nowrap text-trueGray-500\">\r\n                                On time\r\n                            </span></div>\r\n                        <div class=\"w-1/4 cursor-pointer transition-all relative flex flex-col justify-end items-center\"><div style=\"height: 3.5rem;\" class=\"flex items-start justify-center rounded-t w-full p-1 bg-amber-500\"><span class=\"text-white text-xs font-medium\">5</span></div>\r\n                            <span class=\"text-xs whitespace-nowrap text-trueGray-500\">\r\n                                Due\r\n                            </span></div>\r\n                        <div class=\"w-1/4 cursor-pointer transition-all relative flex flex-col justify-end items-center\"><div style=\"height: 2rem;\" class=\"flex items-start justify-center rounded-t w-full p-1 bg-red-500\"><span class=\"text-white text-xs font-medium\">2</span></div>\r\n                            <span class=\"text-xs whitespace-nowrap text-trueGray-500\">\r\n                                Overdue\r\n                            </span></div></div></div></div>");

        // Closes the card, the alignment wrapper and the fixed-width root, innermost first.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds a Dropdown with placement BottomStart; Toggle and Content go through AddAttribute,
    /// which on a component sets parameters, giving a white full-width toggle showing the label and
    /// an empty padded panel.
    /// </summary>
    private static RenderFragment FilterDropdown(string label) => builder =>
    {
        builder.OpenComponent<Dropdown>(0);
        builder.AddComponentParameter(1, "Placement", TooltipPlacement.BottomStart);
        builder.AddAttribute(2, "Toggle", (RenderFragment)(toggle =>
            toggle.AddMarkupContent(0, $"<button type=\"button\" class=\"w-full btn btn--white whitespace-nowrap\"><span>{label}</span></button>")));
        builder.AddAttribute(3, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(0, "<div class=\"px-4 py-3 space-y-3 w-full max-w-sm\"></div>")));
        builder.CloseComponent();
    };
}
