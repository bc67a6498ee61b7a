/*
 * Renders a side-panel dialog that is fixed to the right under the top bar. Its sections are
 * written inline: previous and next arrows, a process dropdown, a position and ID line, three
 * action buttons, a Warnings group and an Analytics group built from CollapseComponent, and a
 * footer. The only link to the caller is the OnClose callback. The close icon and both footer
 * buttons all route through Close, so what closing means is decided by the parent. The overlay
 * ignores pointer events and only the panel accepts them, so the page around the panel stays
 * clickable while the dialog is shown. Among the visible texts, only the Close label goes through
 * the localizer.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

[Authorize]
public class DetailComponent : ComponentBase
{
    /// <summary>
    /// Raised by each of the dialog's close controls, and the parent is expected to stop rendering
    /// this component in response.
    /// </summary>
    [Parameter] public EventCallback OnClose { get; init; }
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Awaits the parent's callback. When the parent set no OnClose, the default EventCallback
    /// completes without calling anything.
    /// </summary>
    private async Task Close()
    {
        await OnClose.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // pointer-events-none lets clicks pass through the full-screen overlay, and the panel
        // below turns them back on with pointer-events-auto.
        builder.AddAttribute(1, "class", "fixed inset-0 overflow-y-auto overscroll-contain z-20 pointer-events-none");
        // Marks the container as a modal dialog for assistive technology.
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "relative flex items-start px-4 justify-end pt-[4.5rem] pb-4 h-screen");

        builder.OpenElement(7, "div");
        // h-full with flex-col lets the scrollable middle area take the remaining height between
        // the header block and the footer.
        builder.AddAttribute(8, "class", "relative bg-white flex flex-col rounded-lg px-4 pt-5 pb-4 text-left overflow-hidden shadow-xl transition-all w-full sm:p-6 pointer-events-auto sm:max-w-md h-full");

        builder.OpenElement(9, "button");
        // Icon-only close button in the top-right corner, wired to the same Close as the footer
        // buttons.
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "class", "absolute top-2 right-2 ml-auto flex-shrink-0 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300 hover:bg-trueGray-100");
        builder.AddMarkupContent(13, "<i class=\"fas fa-times text-trueGray-400\"></i>");
        builder.CloseElement();

        builder.OpenElement(14, "div");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "mb-1 mt-5 flex items-center gap-1 relative");
        // Added as one raw markup block, so Blazor inserts it as-is and does not diff the buttons
        // inside it.
        builder.AddMarkupContent(17, "<div class=\"flex items-center gap-1\"><button class=\"btn btn--white rounded\"><i class=\"fas fa-chevron-left\"></i></button>\n"
            + "<button class=\"btn btn--white rounded\"><i class=\"fas fa-chevron-right\"></i></button></div>\n");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "flex-1");
        // The dropdown receives two render fragments: Toggle is the always-visible trigger, and
        // Content is the list shown when it opens, placed below the trigger starting at its left
        // edge.
        builder.OpenComponent<Evvitor.Base.Components.Dropdown>(20);
        builder.AddComponentParameter(21, "Placement", TooltipPlacement.BottomStart);
        // The cast is needed because AddAttribute takes an object, and a lambda has no type until
        // it is given a delegate type. The inner builder continues the sequence numbers so they
        // stay unique in this method.
        builder.AddAttribute(22, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(23, "div");
            toggle.AddAttribute(24, "class", "cursor-pointer");
            toggle.AddMarkupContent(25, "<input type=\"text\" value=\"Goods receipt\" placeholder=\"Selected Process\" class=\"px-4 py-1.5 pr-10 w-full bg-white text-lg font-bold text-trueGray-800 shadow-sm rounded border placeholder-trueGray-400 border-trueGray-300 focus:outline-none focus:ring-1 focus:ring-blue-600 focus:border-blue-600\">\n");
            toggle.OpenElement(26, "div");
            toggle.AddAttribute(27, "class", "absolute flex items-center gap-1 right-2 top-1/2 -translate-y-1/2");
            // The tag sits in an absolutely positioned box over the right end of the text input,
            // vertically centered with the translate.
            toggle.OpenComponent<Evvitor.Base.Components.Tag>(28);
            toggle.AddComponentParameter(29, "Color", "blue");
            toggle.AddComponentParameter(30, "Title", "Subprocess");
            toggle.CloseComponent();
            toggle.AddMarkupContent(31, "<button class=\"flex items-center justify-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-100 focus:ring-2 focus:ring-inset focus:ring-trueGray-200\"><i class=\"text-trueGray-400 fas fa-chevron-down\" aria-hidden=\"true\"></i></button>");
            toggle.CloseElement();
            toggle.CloseElement();
        }));
        builder.AddAttribute(32, "Content", (RenderFragment)(content =>
        {
            // The list is capped at max-h-80 and scrolls inside itself, and overscroll-contain
            // keeps scrolling from carrying over to the page.
            content.AddMarkupContent(33, "<div class=\"w-full max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\">"
                + "<label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Procurement of Direct Materials</span></label>\n"
                + "<label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Goods receipt with yard management</span></label>\n"
                + "<label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Goods receipt</span></label>\n"
                + "<label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Process vendor invoice</span></label></div>");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // The position text and the ID are fixed text written into the markup.
        builder.AddMarkupContent(34, "<div class=\"flex items-center justify-between gap-4\"><span class=\"text-xs text-trueGray-500\">3 von 4</span>\n"
            + "<span class=\"text-xs text-trueGray-500 truncate\">ID: PRO-120-050</span></div>");
        builder.CloseElement();

        builder.OpenElement(35, "div");
        // The negative right margin paired with equal right padding moves the thin scrollbar into
        // the panel's padding, so the content width does not change when it appears.
        builder.AddAttribute(36, "class", "relative overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full -mr-5 pr-5 flex-1");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "flex flex-col");
        // A three-column grid, so each of the three buttons takes one column.
        builder.AddMarkupContent(39, "<div class=\"mt-4 mb-8 grid grid-cols-3 gap-1 items-center\">"
            + "<button class=\"btn btn--light flex-col gap-y-1 space-x-0\"><i class=\"fas fa-eye\"></i>\n<span>Abos</span></button>\n"
            + "<button class=\"btn btn--light flex-col gap-y-1 space-x-0\"><i class=\"fas fa-comment-alt-edit\"></i>\n<span>Request</span></button>\n"
            + "<button class=\"btn btn--light flex-col gap-y-1 space-x-0\"><i class=\"fas fa-messages\"></i>\n<span>Chat</span></button></div>\n");

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "mb-8");
        builder.AddMarkupContent(42, "<h3 class=\"mb-2 font-bold text-lg text-trueGray-800 flex items-center gap-1\"><i class=\"fas fa-triangle-exclamation text-red-600\"></i>\n<span>Warnings</span></h3>\n");
        // The first warning opens on first display and is the only one with a body. The other two
        // open to an empty area when toggled.
        builder.OpenComponent<CollapseComponent>(43);
        builder.AddComponentParameter(44, "Title", "Warning 03");
        builder.AddComponentParameter(45, "Tag", "High");
        builder.AddComponentParameter(46, "TagColor", "red");
        builder.AddComponentParameter(47, "IsInitiallyOpen", true);
        // The body is only built when that CollapseComponent is open, as CollapseComponent renders
        // Content only in that state.
        builder.AddAttribute(48, "Content", (RenderFragment)(content =>
        {
            content.AddMarkupContent(49, "<p class=\"text-sm text-trueGray-600\">Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum.</p>\n");
            content.AddMarkupContent(50, "<button class=\"mt-2 btn btn--blue w-full justify-between\"><span>Run action</span>\n"
                + "<div class=\"flex items-center gap-1\"><span class=\"text-xs\">0%</span>\n<i class=\"fas fa-caret-right\"></i></div></button>");
        }));
        builder.CloseComponent();
        builder.OpenComponent<CollapseComponent>(51);
        builder.AddComponentParameter(52, "Title", "Warning 01");
        builder.AddComponentParameter(53, "Tag", "Medium");
        builder.AddComponentParameter(54, "TagColor", "yellow");
        builder.CloseComponent();
        builder.OpenComponent<CollapseComponent>(55);
        builder.AddComponentParameter(56, "Title", "Warning 02");
        builder.AddComponentParameter(57, "Tag", "Low");
        builder.AddComponentParameter(58, "TagColor", "indigo");
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "mb-8");
        builder.AddMarkupContent(61, "<h3 class=\"mb-2 font-bold text-lg text-trueGray-800 flex items-center gap-1\"><i class=\"fas fa-dashboard text-trueGray-500\"></i>\n<span>Analytics</span></h3>\n");
        builder.OpenComponent<CollapseComponent>(62);
        builder.AddComponentParameter(63, "Title", "A/R as % of Revenue");
        builder.AddComponentParameter(64, "IsInitiallyOpen", true);
        // IsLinked only adds the hover link icon to the title row; no navigation is attached here.
        builder.AddComponentParameter(65, "IsLinked", true);
        builder.AddAttribute(66, "Content", (RenderFragment)(content =>
        {
            content.AddMarkupContent(67, "<img src=\"/assets/images/process-journey/analytics-01.jpg\">");
        }));
        builder.CloseComponent();
        builder.OpenComponent<CollapseComponent>(68);
        builder.AddComponentParameter(69, "Title", "Days Sales Outstanding");
        builder.AddAttribute(70, "Content", (RenderFragment)(content =>
        {
            content.AddMarkupContent(71, "<img src=\"/assets/images/process-journey/analytics-02.jpg\">");
        }));
        builder.CloseComponent();
        // Five sections share one title, but each has its own sequence number and is a separate
        // instance with its own open state.
        builder.OpenComponent<CollapseComponent>(72);
        builder.AddComponentParameter(73, "Title", "Average Days Delinquent");
        builder.CloseComponent();
        builder.OpenComponent<CollapseComponent>(74);
        builder.AddComponentParameter(75, "Title", "Average Days Delinquent");
        builder.CloseComponent();
        builder.OpenComponent<CollapseComponent>(76);
        builder.AddComponentParameter(77, "Title", "Average Days Delinquent");
        builder.CloseComponent();
        builder.OpenComponent<CollapseComponent>(78);
        builder.AddComponentParameter(79, "Title", "Average Days Delinquent");
        builder.CloseComponent();
        builder.OpenComponent<CollapseComponent>(80);
        builder.AddComponentParameter(81, "Title", "Average Days Delinquent");
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "mt-6 flex flex-col sm:flex-row sm:justify-between gap-1");
        builder.OpenElement(84, "button");
        // The left footer button closes the dialog through Close.
        builder.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(86, "class", "btn btn--white w-full sm:w-auto");
        builder.AddContent(87, Localizer["Dialog_Close"].Value);
        builder.CloseElement();
        builder.OpenElement(88, "button");
        // The dark button also calls Close, the same as the other close controls, so it does
        // nothing beyond what the parent's OnClose does.
        builder.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(90, "class", "btn btn--dark w-full sm:w-auto");
        // The label is a literal written in the code, unlike the Close label above it, which is
        // looked up through Localizer.
        builder.AddContent(91, "Zum Journal");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
