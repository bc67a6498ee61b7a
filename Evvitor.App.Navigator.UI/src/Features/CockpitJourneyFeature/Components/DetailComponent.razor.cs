/*
 * Renders a side dialog for one selected process, with its warnings and analytics, by building the
 * render tree in code. BuildRenderTree lays out a header with a process Dropdown, a scrolling body
 * of warning and analytics CollapseComponent entries, and a footer. RenderSelectedProcess,
 * RenderProcessOptions and RenderWarningDetails supply the fragments handed to Dropdown and to the
 * first warning entry. The component keeps no open or closed state of its own. The corner X and
 * both footer buttons run Close, which only raises OnClose, so the parent decides whether the
 * dialog stays rendered.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class DetailComponent : ComponentBase
{
    /// <summary>
    /// Raised by Close. If the parent binds nothing, the default EventCallback has no delegate, and
    /// invoking it completes at once without any effect.
    /// </summary>
    [Parameter]
    public EventCallback OnClose { get; init; }

    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Shared handler for the three buttons wired at sequences 10, 99 and 104. It awaits the
    /// parent's callback, so the click event does not finish until the parent's close handling has
    /// finished.
    /// </summary>
    private async Task Close()
    {
        await OnClose.InvokeAsync();
    }

    /// <summary>
    /// Every Open call must be matched by a Close in nesting order. Each sequence number stays
    /// fixed to its place in the source so the diff can pair frames between renders. The numbering
    /// jumps from 23 to 34 and skips 35 and 53–54 because those numbers are used by the fragment
    /// methods below.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The full-screen layer is pointer-events-none, so clicks outside the panel reach the page
        // beneath it. The panel at sequence 8 turns pointer events back on, and a click outside
        // the panel does not close the dialog.
        builder.AddAttribute(1, "class", "fixed inset-0 overflow-y-auto overscroll-contain z-20 pointer-events-none");
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "relative flex items-start px-4 justify-end pt-[4.5rem] pb-4 h-screen");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "relative bg-white flex flex-col rounded-lg px-4 pt-5 pb-4 text-left overflow-hidden shadow-xl transition-all w-full sm:p-6 pointer-events-auto sm:max-w-md h-full");

        builder.OpenElement(9, "button");
        // Passing this as the receiver makes Blazor re-render this component after the handler
        // runs. The handler itself only forwards to OnClose.
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "class", "absolute top-2 right-2 ml-auto flex-shrink-0 inline-flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-trueGray-300 hover:bg-trueGray-100");
        // Markup content is inserted as raw HTML in a single frame and is not diffed element by
        // element.
        builder.AddMarkupContent(13, "<i class=\"fas fa-times text-trueGray-400\"></i>");
        builder.CloseElement();
        // Whitespace-only markup like this reproduces the template's line breaks between siblings.
        // Removing it can change the spacing between inline elements.
        builder.AddMarkupContent(14, "\r\n            ");

        builder.OpenElement(15, "div");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "mb-1 mt-5 flex items-center gap-1 relative");
        builder.AddMarkupContent(18, "<div class=\"flex items-center gap-1\"><button class=\"btn btn--white rounded\"><i class=\"fas fa-chevron-left\"></i></button>\r\n                        <button class=\"btn btn--white rounded\"><i class=\"fas fa-chevron-right\"></i></button></div>\r\n                    ");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "flex-1");
        // Both fragments are method groups cast to RenderFragment. Dropdown decides when to invoke
        // them and passes in the builder they write into, which is why their sequence numbers
        // (24–35) fit into the gap left here.
        builder.OpenComponent<Dropdown>(21);
        builder.AddComponentParameter(22, "Placement", TooltipPlacement.Bottom);
        builder.AddComponentParameter(23, "Toggle", (RenderFragment)RenderSelectedProcess);
        builder.AddComponentParameter(34, "Content", (RenderFragment)RenderProcessOptions);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(36, "\r\n                ");
        // The step counter and ID are fixed text and are not derived from any parameter.
        builder.AddMarkupContent(37, "<div class=\"flex items-center justify-between gap-4\"><span class=\"text-xs text-trueGray-500\">3 von 4</span>\r\n                    <span class=\"text-xs text-trueGray-500 truncate\">ID: PRO-120-050</span></div>");
        builder.CloseElement();
        builder.AddMarkupContent(38, "\r\n\r\n            ");

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "relative overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full -mr-5 pr-5 flex-1");
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "flex flex-col");
        builder.AddMarkupContent(43, "<div class=\"mt-4 mb-8 grid grid-cols-3 gap-1 items-center\"><button class=\"btn btn--light flex-col gap-y-1 space-x-0\"><i class=\"fas fa-eye\"></i>\r\n                            <span>Abos</span></button>\r\n                        <button class=\"btn btn--light flex-col gap-y-1 space-x-0\"><i class=\"fas fa-comment-alt-edit\"></i>\r\n                            <span>Request</span></button>\r\n                        <button class=\"btn btn--light flex-col gap-y-1 space-x-0\"><i class=\"fas fa-messages\"></i>\r\n                            <span>Chat</span></button></div>\r\n\r\n                    ");

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "mb-8");
        builder.AddMarkupContent(46, "<h3 class=\"mb-2 font-bold text-lg text-trueGray-800 flex items-center gap-1\"><i class=\"fas fa-triangle-exclamation text-red-600\"></i>\r\n                            <span>Warnings</span></h3>\r\n                        ");
        // Only this first warning receives IsInitiallyOpen and a Content fragment. The two
        // warnings that follow pass only Title, Tag and TagColor.
        builder.OpenComponent<CollapseComponent>(47);
        builder.AddComponentParameter(48, "Title", "Warning 03");
        builder.AddComponentParameter(49, "Tag", "High");
        builder.AddComponentParameter(50, "TagColor", "red");
        builder.AddComponentParameter(51, "IsInitiallyOpen", true);
        builder.AddComponentParameter(52, "Content", (RenderFragment)RenderWarningDetails);
        builder.CloseComponent();
        builder.AddMarkupContent(55, "\r\n                        ");
        builder.OpenComponent<CollapseComponent>(56);
        builder.AddComponentParameter(57, "Title", "Warning 01");
        builder.AddComponentParameter(58, "Tag", "Medium");
        builder.AddComponentParameter(59, "TagColor", "yellow");
        builder.CloseComponent();
        builder.AddMarkupContent(60, "\r\n                        ");
        builder.OpenComponent<CollapseComponent>(61);
        builder.AddComponentParameter(62, "Title", "Warning 02");
        builder.AddComponentParameter(63, "Tag", "Low");
        builder.AddComponentParameter(64, "TagColor", "indigo");
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(65, "\r\n                    \r\n                    ");

        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "mb-8");
        builder.AddMarkupContent(68, "<h3 class=\"mb-2 font-bold text-lg text-trueGray-800 flex items-center gap-1\"><i class=\"fas fa-dashboard text-trueGray-500\"></i>\r\n                            <span>Analytics</span></h3>\r\n                        ");
        builder.OpenComponent<CollapseComponent>(69);
        builder.AddComponentParameter(70, "Title", "A/R as % of Revenue");
        builder.AddComponentParameter(71, "IsInitiallyOpen", true);
        builder.AddComponentParameter(72, "IsLinked", true);
        // The inline lambdas write into the builder that CollapseComponent passes in, so sequences
        // 74 and 79 belong to those fragments and not to this tree.
        builder.AddComponentParameter(73, "Content", (RenderFragment)(content => content.AddMarkupContent(74, "<img src=\"/assets/images/process-journey/analytics-01.jpg\">")));
        builder.CloseComponent();
        builder.AddMarkupContent(75, "\r\n                        ");
        builder.OpenComponent<CollapseComponent>(76);
        builder.AddComponentParameter(77, "Title", "Days Sales Outstanding");
        builder.AddComponentParameter(78, "Content", (RenderFragment)(content => content.AddMarkupContent(79, "<img src=\"/assets/images/process-journey/analytics-02.jpg\">")));
        builder.CloseComponent();

        // Emits five identical collapse entries. Sequences 80–82 repeat on every pass, which is
        // how loops are written in render trees: the diff pairs entries by order, so a fixed count
        // of 5 keeps them matched from one render to the next.
        for (var index = 0; index < 5; index++)
        {
            builder.AddMarkupContent(80, "\r\n                        ");
            builder.OpenComponent<CollapseComponent>(81);
            builder.AddComponentParameter(82, "Title", "Average Days Delinquent");
            builder.CloseComponent();
        }

        // Closes, in order, the Analytics section, the flex column and the scrolling body opened
        // at sequence 39.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(95, "\r\n\r\n            ");

        builder.OpenElement(96, "div");
        builder.AddAttribute(97, "class", "mt-6 flex flex-col sm:flex-row sm:justify-between gap-1");
        builder.OpenElement(98, "button");
        builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(100, "class", "btn btn--white w-full sm:w-auto");
        // Looks up Dialog_Close for the current UI culture. If no resource has that key, the
        // localizer returns the key itself, so the button would read Dialog_Close.
        builder.AddContent(101, Localizer["Dialog_Close"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(102, "\r\n                ");
        // This button also runs Close. Its label is fixed text and is not passed through the
        // localizer.
        builder.OpenElement(103, "button");
        builder.AddAttribute(104, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(105, "class", "btn btn--dark w-full sm:w-auto");
        builder.AddContent(106, "Zum Journal");
        builder.CloseElement();
        builder.CloseElement();

        // Closes the panel, the positioning wrapper and the full-screen dialog layer, in reverse
        // order of opening.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Toggle fragment for the Dropdown. It holds a static input with a fixed value, plus a
    /// Subprocess Tag and a chevron placed absolutely over its right edge. The input's pr-10 keeps
    /// its text from running under them. The input is plain markup, so its value is bound to
    /// nothing.
    /// </summary>
    private void RenderSelectedProcess(RenderTreeBuilder builder)
    {
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "cursor-pointer");
        builder.AddMarkupContent(26, "<input type=\"text\" value=\"Goods receipt\" placeholder=\"Selected Process\" class=\"px-4 py-1.5 pr-10 w-full bg-white text-lg font-bold text-trueGray-800 shadow-sm rounded border placeholder-trueGray-400 border-trueGray-300 focus:outline-none focus:ring-1 focus:ring-blue-600 focus:border-blue-600\">\r\n                                    ");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "absolute flex items-center gap-1 right-2 top-1/2 -translate-y-1/2");
        builder.OpenComponent<Tag>(29);
        builder.AddComponentParameter(30, "Color", "blue");
        builder.AddComponentParameter(31, "Title", "Subprocess");
        builder.CloseComponent();
        builder.AddMarkupContent(32, "\r\n                                        ");
        builder.AddMarkupContent(33, "<button class=\"flex items-center justify-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-100 focus:ring-2 focus:ring-inset focus:ring-trueGray-200\"><i class=\"text-trueGray-400 fas fa-chevron-down\" aria-hidden=\"true\"></i></button>");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The option list is emitted as one markup frame of four fixed labels. This component attaches
    /// no click handler to them.
    /// </summary>
    private void RenderProcessOptions(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(35, "<div class=\"w-full max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\"><label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Procurement of Direct Materials</span></label>\r\n                                    <label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Goods receipt with yard management</span></label>\r\n                                    <label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Goods receipt</span></label>\r\n                                    <label class=\"block text-sm cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><span>Process vendor invoice</span></label></div>");
    }

    /// <summary>
    /// Content for the first warning entry: a fixed paragraph and a Run action button that shows a
    /// fixed 0%.
    /// </summary>
    private void RenderWarningDetails(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(53, "<p class=\"text-sm text-trueGray-600\">Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum.</p>\r\n                                ");
        builder.AddMarkupContent(54, "<button class=\"mt-2 btn btn--blue w-full justify-between\"><span>Run action</span>\r\n                                    <div class=\"flex items-center gap-1\"><span class=\"text-xs\">0%</span>\r\n                                        <i class=\"fas fa-caret-right\"></i></div></button>");
    }
}
