/*
 * Renders a fixed filter bar for the cockpit journey view. On the left are a search box, Type,
 * Roles and Application dropdowns (each holding three static checkboxes) and a clear-filters
 * control. On the right are a view-configuration dropdown and a personal-filter toggle.
 * BuildRenderTree writes the whole tree on every render in a strict open/close order, and each
 * nested section is handed to Dropdown as a RenderFragment delegate. The checkboxes carry no
 * bindings, so their ticks live only in the browser DOM. Because the markup strings are identical
 * on every render, the diff leaves those ticks in place.
 */
using Evvitor.App.Navigator.UI.Services;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class FilterBarComponent : ComponentBase
{
    /// <summary>
    /// Injected services are supplied when the component is created, and a type with no
    /// registration in the container makes that creation fail.
    /// </summary>
    [Inject]
    private IDateService DateService { get; set; }
    [Inject]
    private INavigationService NavigationService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// The renderer calls this on every render. The first integer in each builder call is a
    /// sequence number, and the diff pairs old and new frames by it. Each literal must therefore
    /// stay unique and fixed for its spot in the code. Renumbering or reusing one turns an update
    /// into a remove-and-insert, which would also discard ticked checkboxes inside the replaced
    /// markup.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // This is the outermost container, closed by the very last CloseElement. Every Open call
        // in between must meet its matching Close in reverse order, or the tree nests wrongly.
        __builder.OpenElement(0, "div");
        // These utility classes stack the bar's children in a column by default and switch to a
        // single row with space between from the lg breakpoint up.
        __builder.AddAttribute(1, "class", "sy-search-menu mt-8 mb-2 w-full flex flex-col space-y-2 lg:flex-row lg:space-y-0 lg:space-x-1 lg:items-center lg:justify-between");
        // This inner flex-1 row holds every control, including the right-hand group opened further
        // down. It is closed by the second-to-last CloseElement.
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "flex-1 flex flex-col space-y-1 md:flex-row md:space-x-1 md:space-y-0 md:items-center");
        // Only the placeholder is set on the search component, so whatever happens to typed text
        // is handled inside TextFilter itself.
        __builder.OpenComponent<Evvitor.App.Navigator.UI.Shared.Ui.Filter.TextFilter>(4);
        __builder.AddComponentParameter(5, "Placeholder", "Search (Add * for more results)…");
        __builder.CloseComponent();
        // Whitespace emitted as raw markup between the inline controls gives the same spacing that
        // literal line breaks between tags would.
        __builder.AddMarkupContent(6, "\r\n        ");
        // This is the first of three filter dropdowns. Each follows the same pattern: a Placement,
        // a Toggle fragment for the button and a Content fragment for the menu body.
        __builder.OpenComponent<Evvitor.Base.Components.Dropdown>(7);
        __builder.AddComponentParameter(8, "Placement", Evvitor.Base.Components.ToolTip.Popper.TooltipPlacement.BottomStart);
        // The lambda is cast to RenderFragment because AddAttribute takes an object value, and a
        // lambda has no type until it is converted to a delegate. It writes into the nested
        // builder it receives, not into the outer one.
        __builder.AddAttribute(9, "Toggle", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(10, "<button type=\"button\" class=\"btn btn--white whitespace-nowrap\"><span>Type</span></button>");
        }));
        // The menu body is a scrolling list, capped by max-h-80 with overflow-y-auto. When and
        // whether this fragment runs is decided by Dropdown.
        __builder.AddAttribute(11, "Content", (RenderFragment)((__builder2) => {
            // Each label's for attribute matches its input id, so clicking the text ticks the box.
            // The check-type prefix keeps these ids distinct from the role, application and view
            // lists rendered on the same page.
            __builder2.AddMarkupContent(12, "<div class=\"w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\"><label for=\"check-type-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-type-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Entry 01</span></div></div></label>\r\n                    <label for=\"check-type-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-type-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Entry 02</span></div></div></label>\r\n                    <label for=\"check-type-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-type-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Entry 03</span></div></div></label></div>");
        }));
        // This closes the Dropdown component. Its Toggle and Content attributes are parameters and
        // must be added before this call.
        __builder.CloseComponent();
        __builder.AddMarkupContent(13, "\r\n        ");
        // The Roles dropdown has the same structure as Type, using its own sequence numbers 14 to
        // 19 so the diff never confuses the two menus.
        __builder.OpenComponent<Evvitor.Base.Components.Dropdown>(14);
        __builder.AddComponentParameter(15, "Placement", Evvitor.Base.Components.ToolTip.Popper.TooltipPlacement.BottomStart);
        __builder.AddAttribute(16, "Toggle", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(17, "<button type=\"button\" class=\"btn btn--white whitespace-nowrap\"><span>Roles</span></button>");
        }));
        __builder.AddAttribute(18, "Content", (RenderFragment)((__builder2) => {
            // Role checkboxes use check-role-NN ids. If they reused check-type-NN, these labels
            // would point at the Type inputs, since a label targets the first element carrying
            // that id.
            __builder2.AddMarkupContent(19, "<div class=\"w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\"><label for=\"check-role-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-role-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Role 01</span></div></div></label>\r\n                    <label for=\"check-role-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-role-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Role 02</span></div></div></label>\r\n                    <label for=\"check-role-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-role-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Role 03</span></div></div></label></div>");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(20, "\r\n        ");
        // The Application dropdown, numbered 21 to 26, completes the three filter menus on the
        // left.
        __builder.OpenComponent<Evvitor.Base.Components.Dropdown>(21);
        __builder.AddComponentParameter(22, "Placement", Evvitor.Base.Components.ToolTip.Popper.TooltipPlacement.BottomStart);
        __builder.AddAttribute(23, "Toggle", (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(24, "<button type=\"button\" class=\"btn btn--white whitespace-nowrap\"><span>Application</span></button>");
        }));
        __builder.AddAttribute(25, "Content", (RenderFragment)((__builder2) => {
            // The check-application-NN ids keep the same one-to-one pairing of label to input.
            __builder2.AddMarkupContent(26, "<div class=\"w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-800\"><label for=\"check-application-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-application-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Application 01</span></div></div></label>\r\n                    <label for=\"check-application-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-application-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Application 02</span></div></div></label>\r\n                    <label for=\"check-application-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-application-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded cursor-pointer\"></div>\r\n                            <div class=\"ml-2 text-sm border-box w-full\"><span>Application 03</span></div></div></label></div>");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(27, "\r\n        ");
        // ClearFilters is rendered with no parameters, so its behaviour comes entirely from that
        // component.
        __builder.OpenComponent<Evvitor.App.Navigator.UI.Shared.Ui.Filter.ClearFilters>(28);
        __builder.CloseComponent();
        __builder.AddMarkupContent(29, "\r\n        ");
        // This opens the right-hand group. The !ml-auto class is an important-flagged auto left
        // margin that pushes the group to the far end of the row. It wins over the md:space-x-1
        // margin that the parent sets on its children.
        __builder.OpenElement(30, "div");
        __builder.AddAttribute(31, "class", "flex items-center gap-4 !ml-auto");
        // This dropdown uses BottomEnd, unlike the BottomStart menus on the left, because its
        // toggle sits at the far right of the bar.
        __builder.OpenComponent<Evvitor.Base.Components.Dropdown>(32);
        __builder.AddComponentParameter(33, "Placement", Evvitor.Base.Components.ToolTip.Popper.TooltipPlacement.BottomEnd);
        __builder.AddAttribute(34, "Toggle", (RenderFragment)((__builder2) => {
            // The toggle is a button with an inline icon and a text label. It is static, so it is
            // sent as one raw markup block.
            __builder2.AddMarkupContent(35, "<button type=\"button\" class=\"btn btn--light\"><svg class=\"w-4\" viewBox=\"0 0 12 10.5\" xmlns=\"http://www.w3.org/2000/svg\"><g id=\"Process-Journey\" stroke=\"none\" stroke-width=\"1\" fill=\"none\" fill-rule=\"evenodd\"><g id=\"Journal-Processjourney-Fullscreen-Copy\" transform=\"translate(-1179.000000, -87.250000)\"><g id=\"Navigator/Filterbar\" transform=\"translate(33.000000, 78.000000)\"><g id=\"View-configuration\" transform=\"translate(1117.000000, 0.000000)\"><g id=\"btn\" transform=\"translate(19.000000, 0.000000)\"><g id=\"Group-19\" transform=\"translate(10.000000, 9.250000)\"><g id=\"list-view-copy-3\" fill=\"#A3A3A3\" fill-rule=\"nonzero\"><path d=\"M8.4375,1.125 L8.4375,3.1875 L10.875,3.1875 L10.875,1.5 C10.875,1.29375029 10.7062497,1.125 10.5,1.125 L8.4375,1.125 Z M7.3125,1.125 L4.6875,1.125 L4.6875,3.1875 L7.3125,3.1875 L7.3125,1.125 Z M3.5625,1.125 L1.5,1.125 C1.29374993,1.125 1.125,1.29375029 1.125,1.5 L1.125,3.1875 L3.5625,3.1875 L3.5625,1.125 Z M1.125,4.3125 L1.125,6.1875 L3.5625,6.1875 L3.5625,4.3125 L1.125,4.3125 Z M1.125,7.3125 L1.125,9 C1.125,9.20624971 1.29374993,9.375 1.5,9.375 L3.5625,9.375 L3.5625,7.3125 L1.125,7.3125 Z M4.6875,9.375 L7.3125,9.375 L7.3125,7.3125 L4.6875,7.3125 L4.6875,9.375 Z M8.4375,9.375 L10.5,9.375 C10.7062497,9.375 10.875,9.20624971 10.875,9 L10.875,7.3125 L8.4375,7.3125 L8.4375,9.375 Z M10.875,6.1875 L10.875,4.3125 L8.4375,4.3125 L8.4375,6.1875 L10.875,6.1875 Z M0,1.5 C0,0.672656536 0.672656178,0 1.5,0 L10.5,0 C11.3273435,0 12,0.672656536 12,1.5 L12,9 C12,9.82734346 11.3273435,10.5 10.5,10.5 L1.5,10.5 C0.672656178,10.5 0,9.82734346 0,9 L0,1.5 Z M4.6875,6.1875 L7.3125,6.1875 L7.3125,4.3125 L4.6875,4.3125 L4.6875,6.1875 Z\" id=\"Shape\"></path></g>\r\n                                                    <rect id=\"Rectangle\" stroke=\"#525252\" x=\"0.5\" y=\"3.75\" width=\"11\" height=\"3\"></rect></g></g></g></g></g></g></svg>\r\n                        <span>\r\n                            View configuration\r\n                        </span></button>");
        }));
        // This menu body is built with element calls rather than one markup string because it
        // hosts ViewToggle components, which raw markup cannot contain.
        __builder.AddAttribute(36, "Content", (RenderFragment)((__builder2) => {
            __builder2.OpenElement(37, "div");
            __builder2.AddAttribute(38, "class", "w-full max-w-md text-sm text-trueGray-800");
            __builder2.AddMarkupContent(39, "<div class=\"px-4 relative\"><label class=\"text-xs text-trueGray-500 font-semibold\">Ansichten</label></div>\r\n                        ");
            // There are three view checkboxes with check-view-NN ids, paired to their labels in
            // the same way as the filter lists.
            __builder2.AddMarkupContent(40, "<div><label for=\"check-view-01\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-view-01\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded\"></div>\r\n                                    <div class=\"ml-2 text-sm border-box w-full\"><span>Minified</span></div></div></label>\r\n                            <label for=\"check-view-02\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-view-02\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded\"></div>\r\n                                    <div class=\"ml-2 text-sm border-box w-full\"><span>Recommended</span></div></div></label>\r\n                            <label for=\"check-view-03\" class=\"block cursor-pointer relative px-4 py-1.5 hover:bg-trueGray-100 transition-colors\"><div class=\"relative flex items-center\"><div class=\"flex items-center h-5\"><input id=\"check-view-03\" type=\"checkbox\" class=\"focus:ring-2 focus:ring-blue-300 h-3.5 w-3.5 text-blue-600 bg-trueGray-300 border-0 rounded\"></div>\r\n                                    <div class=\"ml-2 text-sm border-box w-full\"><span>Expanded</span></div></div></label></div>\r\n                        ");
            // The Rows section is separated from the view list by a top border and holds a column
            // of ViewToggle switches.
            __builder2.OpenElement(41, "div");
            __builder2.AddAttribute(42, "class", "px-4 pb-3 border-t border-trueGray-200 pt-4 mt-4");
            __builder2.AddMarkupContent(43, "<label class=\"text-xs text-trueGray-500 font-semibold\">Rows</label>\r\n                            ");
            __builder2.OpenElement(44, "div");
            __builder2.AddAttribute(45, "class", "flex flex-col gap-1");
            // Each ViewToggle gets only a Title. It therefore starts from its own default of
            // enabled and keeps its on/off state locally, and nothing in this bar reads that state
            // back.
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(46);
            __builder2.AddComponentParameter(47, "Title", "Intro");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(48, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(49);
            __builder2.AddComponentParameter(50, "Title", "Organisations");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(51, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(52);
            __builder2.AddComponentParameter(53, "Title", "Inputs / Outputs");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(54, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(55);
            __builder2.AddComponentParameter(56, "Title", "Tasks");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(57, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(58);
            __builder2.AddComponentParameter(59, "Title", "KPI");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(60, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(61);
            __builder2.AddComponentParameter(62, "Title", "Applications");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(63, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(64);
            __builder2.AddComponentParameter(65, "Title", "Dokumente");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(66, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(67);
            __builder2.AddComponentParameter(68, "Title", "Anforderungen");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(69, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(70);
            __builder2.AddComponentParameter(71, "Title", "Risiken");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(72, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(73);
            __builder2.AddComponentParameter(74, "Title", "Kontrollen");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(75, "\r\n                                ");
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(76);
            __builder2.AddComponentParameter(77, "Title", "Chancen");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(78, "\r\n                                ");
            // This is the last of twelve row toggles. Adding a row means a new Open, Parameter and
            // Close triple with fresh sequence numbers, never reused ones.
            __builder2.OpenComponent<Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components.ViewToggle>(79);
            __builder2.AddComponentParameter(80, "Title", "Normen");
            __builder2.CloseComponent();
            // These three closes end, in order, the elements opened with sequence numbers 44, 41
            // and 37: the toggle column, the Rows section and the menu body.
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        // This ends the view-configuration Dropdown. The personal-filter row that follows is still
        // inside the right-hand group.
        __builder.CloseComponent();
        __builder.AddMarkupContent(81, "\r\n            ");
        // The personal-filter row shows a user icon followed by a toggle, right-aligned in small
        // grey text.
        __builder.OpenElement(82, "div");
        __builder.AddAttribute(83, "class", "flex items-center justify-end space-x-2 text-sm text-trueGray-500");
        __builder.AddMarkupContent(84, "<i class=\"fas fa-user\"></i>\r\n                ");
        // FormToggle receives a title and TitlePrefixed set to true. What the prefix flag changes
        // is decided inside FormToggle.
        __builder.OpenComponent<Evvitor.App.Navigator.UI.Shared.Ui.FormToggle>(85);
        __builder.AddComponentParameter(86, "Title", "Meine Filter");
        __builder.AddComponentParameter(87, "TitlePrefixed", true);
        __builder.CloseComponent();
        // These four closes end, innermost first, the personal-filter row, the right-hand group,
        // the inner control row and the outer container.
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
