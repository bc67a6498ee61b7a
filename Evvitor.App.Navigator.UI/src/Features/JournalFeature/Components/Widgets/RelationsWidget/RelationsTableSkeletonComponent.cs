/*
 * Renders a loading placeholder for the relations table: a header row with localized column titles
 * and twenty pulsing rows of grey bars and circles. It has no parameters or state, so every render
 * produces the same markup.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.RelationsWidget;

[Authorize]
public class RelationsTableSkeletonComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The inner content is at least 1250 px wide, and this wrapper scrolls horizontally when
        // the screen is narrower than that.
        builder.AddAttribute(1, "class", "mb-8 overflow-x-auto pb-3 scrollbar scrollbar-thumb-trueGray-300 scrollbar-track-white scrollbar-thumb-rounded-full scrollbar-track-rounded-full");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "inline-block w-full min-w-[1250px]");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "overflow-hidden");
        builder.OpenElement(6, "div");
        // Four columns: the name takes one, and the other three hold a six-column sub-grid for the
        // remaining fields, matching the layout of the placeholder rows.
        builder.AddAttribute(7, "class", "bg-trueGray-100 py-2.5 px-1 mb-1 grid gap-8 xl:gap-16 items-center grid-cols-4");
        builder.OpenElement(8, "label");
        // Left padding of 3rem matches the 2.5rem icon square plus the 0.5rem gap in each row, so
        // the title lines up with the name bar.
        builder.AddAttribute(9, "class", "text-left text-sm font-semibold pl-12");
        builder.AddContent(10, (string)Localizer["Journal_Relations_Column_Name"]);
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n                ");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "grid gap-4 col-span-3 grid-cols-6");
        builder.OpenElement(14, "label");
        builder.AddAttribute(15, "class", "text-left text-sm font-semibold truncate");
        builder.AddContent(16, (string)Localizer["Journal_Relations_Column_Type"]);
        builder.CloseElement();
        builder.AddMarkupContent(17, "\r\n                    ");
        builder.OpenElement(18, "label");
        builder.AddAttribute(19, "class", "text-left text-sm font-semibold truncate");
        builder.AddContent(20, (string)Localizer["Journal_Relations_Column_Relation"]);
        builder.CloseElement();
        builder.AddMarkupContent(21, "\r\n                    ");
        builder.OpenElement(22, "label");
        builder.AddAttribute(23, "class", "text-left text-sm font-semibold truncate");
        builder.AddContent(24, (string)Localizer["Journal_Relations_Column_Author"]);
        builder.CloseElement();
        builder.AddMarkupContent(25, "\r\n                    ");
        builder.OpenElement(26, "label");
        builder.AddAttribute(27, "class", "text-left text-sm font-semibold truncate");
        builder.AddContent(28, (string)Localizer["Journal_Relations_Column_Responsible"]);
        builder.CloseElement();
        builder.AddMarkupContent(29, "\r\n                    ");
        builder.OpenElement(30, "label");
        builder.AddAttribute(31, "class", "text-left text-sm font-semibold truncate");
        builder.AddContent(32, (string)Localizer["Journal_Relations_Column_ValidFrom"]);
        builder.CloseElement();
        // The sixth sub-grid column has an empty title; in each row it holds the cluster of five
        // circles.
        builder.AddMarkupContent(33, "\r\n                    <label class=\"text-left text-sm font-semibold truncate\"></label>");
        builder.CloseElement();
        builder.CloseElement();
        // Twenty identical rows are emitted. Each uses the same four-column outer grid and
        // col-span-3 six-column inner grid as the header, so the bars sit under the titles.
        for (int i = 0; i < 20; i++)
        {
            // Each row has an icon square and a name bar, five field bars, and then five circles
            // in the last column.
            builder.AddMarkupContent(34, "<div class=\"divide-y divide-trueGray-200 animate-pulse\"><div class=\"group grid gap-8 xl:gap-16 items-center py-1 px-1 grid-cols-4\"><div class=\"flex items-center space-x-2\"><div class=\"w-10 h-10 rounded bg-trueGray-200\"></div>\r\n                            <div class=\"w-1/2 h-4 rounded-full bg-trueGray-200\"></div></div>\r\n                        <div class=\"grid gap-4 items-center col-span-3 grid-cols-6\"><div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                            <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                            <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                            <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                            <div class=\"w-3/4 h-4 rounded-full bg-trueGray-200\"></div>\r\n                            <div class=\"flex flex-shrink-0 items-center justify-end space-x-2\"><div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                                <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                                <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                                <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div>\r\n                                <div class=\"w-7 h-7 rounded-full bg-trueGray-200\"></div></div></div></div></div>");
        }
        // These close the overflow, minimum-width and scroll wrappers opened at the top, in
        // reverse order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
