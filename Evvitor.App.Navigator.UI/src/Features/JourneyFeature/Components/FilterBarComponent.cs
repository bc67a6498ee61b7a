/*
 * Renders the journey filter bar as a hand-built render tree. It contains a search box, three
 * filter dropdowns with fixed checkbox lists and a clear control, followed by a right-hand group
 * with a view-configuration dropdown and a personal-filter switch. All parameters are literals, so
 * the bar keeps no state of its own. The checkboxes have no bindings or handlers, and each row
 * switch inside the view dropdown holds its own state. Nesting comes only from the order of the
 * Open and Close calls, which must stay balanced for the tree to be valid.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;

[Authorize]
public class FilterBarComponent : ComponentBase
{
    // ── DI ───────────────────────────────────────────────────────────────────

    [Inject] private IDateService             DateService       { get; set; } = default!;
    /// <summary>
    /// The framework sets these injected properties before the first render. The default!
    /// initializers only silence nullable warnings, so the properties hold real services only after
    /// injection has run.
    /// </summary>
    [Inject] private INavigationService       NavigationService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject] private IDispatcher              Dispatcher        { get; set; } = default!;

    /// <summary>
    /// Each sequence number is a fixed literal tied to its place in this method, and the renderer
    /// matches frames across renders by these numbers. New frames should get numbers that are
    /// unique and that keep increasing in source order. Nothing here branches, so every render
    /// yields the same frame list and the diff finds no changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // This outer container stacks its children vertically below the lg breakpoint and puts
        // them in one row from lg up. It is closed by the last of the three closing calls at the
        // end of the method.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sy-search-menu mt-8 mb-2 w-full flex flex-col space-y-2 lg:flex-row lg:space-y-0 lg:space-x-1 lg:items-center lg:justify-between");
        // This flex-1 row holds the search box, the dropdowns, the clear control and also the
        // right-hand group. It is closed by the second of the three closing calls at the end.
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-1 flex flex-col space-y-1 md:flex-row md:space-x-1 md:space-y-0 md:items-center");

        // Only a placeholder is passed, with no value or callback, so this bar never reads the
        // search text. Any handling of the asterisk mentioned in the placeholder happens outside
        // this component.
        builder.OpenComponent<TextFilter>(4);
        builder.AddComponentParameter(5, "Placeholder", "Search (Add * for more results)…");
        builder.CloseComponent();
        // This whitespace-only markup sits between siblings and carries no content. Because the
        // parent is a flex container, it does not become a flex item or add a gap.
        builder.AddMarkupContent(6, "\r\n        ");

        // Each dropdown receives the same three parameters: Placement, a Toggle fragment holding
        // the trigger button and a Content fragment holding the list. The lambdas are cast to
        // RenderFragment so that AddAttribute receives a render delegate rather than a plain
        // object.
        builder.OpenComponent<Dropdown>(7);
        builder.AddComponentParameter(8, "Placement", TooltipPlacement.BottomStart);
        // These fragment lambdas run with their own builder when the dropdown renders them. Their
        // sequence numbers therefore only need to be ordered within that builder, not against the
        // numbers in this method.
        builder.AddAttribute(9, "Toggle", (RenderFragment)(toggle =>
            toggle.AddMarkupContent(10, "<button type=\"button\" class=\"btn btn--white whitespace-nowrap\"><span>Type</span></button>")));
        // The whole list is one static markup string of three checkboxes. Each label's for value
        // matches its input's id, so clicking anywhere on a row toggles that box. The checked
        // state lives only in the browser DOM. A markup frame is compared as a single string, so
        // an unchanged render leaves the ticked boxes untouched.
        builder.AddAttribute(11, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(12, "<div class=\"w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\"><label for=\"check-type-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-type-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Entry 01</span></div></div></label>\r\n                    <label for=\"check-type-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-type-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Entry 02</span></div></div></label>\r\n                    <label for=\"check-type-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-type-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Entry 03</span></div></div></label></div>")));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n        ");

        // The Roles dropdown follows the same pattern. Its ids use the check-role prefix and must
        // stay distinct from the type, application and view ids so each label still finds its own
        // input on the page.
        builder.OpenComponent<Dropdown>(14);
        builder.AddComponentParameter(15, "Placement", TooltipPlacement.BottomStart);
        builder.AddAttribute(16, "Toggle", (RenderFragment)(toggle =>
            toggle.AddMarkupContent(17, "<button type=\"button\" class=\"btn btn--white whitespace-nowrap\"><span>Roles</span></button>")));
        builder.AddAttribute(18, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(19, "<div class=\"w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\"><label for=\"check-role-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-role-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Role 01</span></div></div></label>\r\n                    <label for=\"check-role-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-role-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Role 02</span></div></div></label>\r\n                    <label for=\"check-role-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-role-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Role 03</span></div></div></label></div>")));
        builder.CloseComponent();
        builder.AddMarkupContent(20, "\r\n        ");

        // The Application dropdown follows the same pattern, with ids prefixed check-application.
        builder.OpenComponent<Dropdown>(21);
        builder.AddComponentParameter(22, "Placement", TooltipPlacement.BottomStart);
        builder.AddAttribute(23, "Toggle", (RenderFragment)(toggle =>
            toggle.AddMarkupContent(24, "<button type=\"button\" class=\"btn btn--white whitespace-nowrap\"><span>Application</span></button>")));
        builder.AddAttribute(25, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(26, "<div class=\"w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\"><label for=\"check-application-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-application-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Application 01</span></div></div></label>\r\n                    <label for=\"check-application-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-application-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Application 02</span></div></div></label>\r\n                    <label for=\"check-application-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-application-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Application 03</span></div></div></label></div>")));
        builder.CloseComponent();
        builder.AddMarkupContent(27, "\r\n        ");

        // ClearFilters gets no parameters or callbacks from this bar, so whatever it clears is not
        // passed through here.
        builder.OpenComponent<ClearFilters>(28);
        builder.CloseComponent();
        builder.AddMarkupContent(29, "\r\n        ");

        // This group is opened inside the flex-1 row. The Tailwind important modifier on ml-auto
        // pushes it to the far right of that row and overrides the left margin the parent's
        // md:space-x-1 would give it. It is closed by the first of the three closing calls at the
        // end.
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "flex items-center gap-4 !ml-auto");

        // The view-configuration dropdown uses the same placement. Its trigger is a light button
        // with an inline SVG icon and the text View configuration.
        builder.OpenComponent<Dropdown>(32);
        builder.AddComponentParameter(33, "Placement", TooltipPlacement.BottomStart);
        builder.AddAttribute(34, "Toggle", (RenderFragment)(toggle =>
            toggle.AddMarkupContent(35, "<button type=\"button\" class=\"btn btn--light\"><svg class=\"w-4\" viewBox=\"0 0 12 10.5\" xmlns=\"http://www.w3.org/2000/svg\"><g id=\"Process-Journey\" stroke=\"none\" stroke-width=\"1\" fill=\"none\" fill-rule=\"evenodd\"><g id=\"Journal-Processjourney-Fullscreen-Copy\" transform=\"translate(-1179.000000, -87.250000)\"><g id=\"Navigator/Filterbar\" transform=\"translate(33.000000, 78.000000)\"><g id=\"View-configuration\" transform=\"translate(1117.000000, 0.000000)\"><g id=\"btn\" transform=\"translate(19.000000, 0.000000)\"><g id=\"Group-19\" transform=\"translate(10.000000, 9.250000)\"><g id=\"list-view-copy-3\" fill=\"#A3A3A3\" fill-rule=\"nonzero\"><path d=\"M8.4375,1.125 L8.4375,3.1875 L10.875,3.1875 L10.875,1.5 C10.875,1.29375029 10.7062497,1.125 10.5,1.125 L8.4375,1.125 Z M7.3125,1.125 L4.6875,1.125 L4.6875,3.1875 L7.3125,3.1875 L7.3125,1.125 Z M3.5625,1.125 L1.5,1.125 C1.29374993,1.125 1.125,1.29375029 1.125,1.5 L1.125,3.1875 L3.5625,3.1875 L3.5625,1.125 Z M1.125,4.3125 L1.125,6.1875 L3.5625,6.1875 L3.5625,4.3125 L1.125,4.3125 Z M1.125,7.3125 L1.125,9 C1.125,9.20624971 1.29374993,9.375 1.5,9.375 L3.5625,9.375 L3.5625,7.3125 L1.125,7.3125 Z M4.6875,9.375 L7.3125,9.375 L7.3125,7.3125 L4.6875,7.3125 L4.6875,9.375 Z M8.4375,9.375 L10.5,9.375 C10.7062497,9.375 10.875,9.20624971 10.875,9 L10.875,7.3125 L8.4375,7.3125 L8.4375,9.375 Z M10.875,6.1875 L10.875,4.3125 L8.4375,4.3125 L8.4375,6.1875 L10.875,6.1875 Z M0,1.5 C0,0.672656536 0.672656178,0 1.5,0 L10.5,0 C11.3273435,0 12,0.672656536 12,1.5 L12,9 C12,9.82734346 11.3273435,10.5 10.5,10.5 L1.5,10.5 C0.672656178,10.5 0,9.82734346 0,9 L0,1.5 Z M4.6875,6.1875 L7.3125,6.1875 L7.3125,4.3125 L4.6875,4.3125 L4.6875,6.1875 Z\" id=\"Shape\"></path></g>\r\n                                                    <rect id=\"Rectangle\" stroke=\"#525252\" x=\"0.5\" y=\"3.75\" width=\"11\" height=\"3\"></rect></g></g></g></g></g></g></svg>\r\n                        <span>\r\n                            View configuration\r\n                        </span></button>")));
        // This Content fragment has a block body because it mixes elements, raw markup and child
        // components. The three elements it opens are closed in reverse order by the three calls
        // at its end.
        builder.AddAttribute(36, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(37, "div");
            content.AddAttribute(38, "class", "w-full max-w-md text-sm text-trueGray-800");
            // The Ansichten heading is followed by three static view checkboxes. Like the filter
            // lists, they have no binding and share one markup frame.
            content.AddMarkupContent(39, "<div class=\"px-4 relative\"><label class=\"text-xs text-trueGray-500 font-semibold\">Ansichten</label></div>\r\n                        ");
            content.AddMarkupContent(40, "<div><label for=\"check-view-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-view-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded\"></div>\r\n                                    <div class=\"ml-2 text-sm border-box w-full\"><span>Minified</span></div></div></label>\r\n                            <label for=\"check-view-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-view-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded\"></div>\r\n                                    <div class=\"ml-2 text-sm border-box w-full\"><span>Recommended</span></div></div></label>\r\n                            <label for=\"check-view-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-view-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded\"></div>\r\n                                    <div class=\"ml-2 text-sm border-box w-full\"><span>Expanded</span></div></div></label></div>\r\n                        ");

            // The Rows section is set off from the view checkboxes by a top border and spacing. It
            // holds a label and a column of row switches.
            content.OpenElement(41, "div");
            content.AddAttribute(42, "class", "px-4 pb-3 border-t border-trueGray-200 pt-4 mt-4");
            content.AddMarkupContent(43, "<label class=\"text-xs text-trueGray-500 font-semibold\">Rows</label>\r\n                            ");
            content.OpenElement(44, "div");
            content.AddAttribute(45, "class", "flex flex-col gap-1");

            // Each row switch receives only Title, so it starts from ViewToggle's default of
            // enabled and flips only its own state when clicked. No callback reports the change
            // back to this bar. IsEnabled is never passed, so while an instance stays in the tree,
            // a re-render of this bar does not reset a switch the user has flipped.
            content.OpenComponent<ViewToggle>(46);
            content.AddComponentParameter(47, "Title", "Intro");
            content.CloseComponent();
            content.AddMarkupContent(48, "\r\n                                ");
            content.OpenComponent<ViewToggle>(49);
            content.AddComponentParameter(50, "Title", "Organisations");
            content.CloseComponent();
            content.AddMarkupContent(51, "\r\n                                ");
            content.OpenComponent<ViewToggle>(52);
            content.AddComponentParameter(53, "Title", "Inputs / Outputs");
            content.CloseComponent();
            content.AddMarkupContent(54, "\r\n                                ");
            content.OpenComponent<ViewToggle>(55);
            content.AddComponentParameter(56, "Title", "Tasks");
            content.CloseComponent();
            content.AddMarkupContent(57, "\r\n                                ");
            content.OpenComponent<ViewToggle>(58);
            content.AddComponentParameter(59, "Title", "KPI");
            content.CloseComponent();
            content.AddMarkupContent(60, "\r\n                                ");
            content.OpenComponent<ViewToggle>(61);
            content.AddComponentParameter(62, "Title", "Applications");
            content.CloseComponent();
            content.AddMarkupContent(63, "\r\n                                ");
            content.OpenComponent<ViewToggle>(64);
            content.AddComponentParameter(65, "Title", "Dokumente");
            content.CloseComponent();
            content.AddMarkupContent(66, "\r\n                                ");
            content.OpenComponent<ViewToggle>(67);
            content.AddComponentParameter(68, "Title", "Anforderungen");
            content.CloseComponent();
            content.AddMarkupContent(69, "\r\n                                ");
            content.OpenComponent<ViewToggle>(70);
            content.AddComponentParameter(71, "Title", "Risiken");
            content.CloseComponent();
            content.AddMarkupContent(72, "\r\n                                ");
            content.OpenComponent<ViewToggle>(73);
            content.AddComponentParameter(74, "Title", "Kontrollen");
            content.CloseComponent();
            content.AddMarkupContent(75, "\r\n                                ");
            content.OpenComponent<ViewToggle>(76);
            content.AddComponentParameter(77, "Title", "Chancen");
            content.CloseComponent();
            content.AddMarkupContent(78, "\r\n                                ");
            content.OpenComponent<ViewToggle>(79);
            content.AddComponentParameter(80, "Title", "Normen");
            content.CloseComponent();

            // These three calls close the switch column, then the Rows section, then the content
            // wrapper, mirroring the three opens in this fragment.
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(81, "\r\n            ");

        // This right-aligned group shows a user icon and a FormToggle with the title Meine Filter
        // and TitlePrefixed set to true. Nothing in this bar reads the toggle's state.
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "flex items-center justify-end space-x-2 text-sm text-trueGray-500");
        builder.AddMarkupContent(84, "<i class=\"fas fa-user\"></i>\r\n                ");
        builder.OpenComponent<FormToggle>(85);
        builder.AddComponentParameter(86, "Title", "Meine Filter");
        builder.AddComponentParameter(87, "TitlePrefixed", true);
        builder.CloseComponent();
        builder.CloseElement();

        // These calls close the right-hand group, then the flex-1 row, then the outer container.
        // Removing or adding one would misnest every later frame.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
