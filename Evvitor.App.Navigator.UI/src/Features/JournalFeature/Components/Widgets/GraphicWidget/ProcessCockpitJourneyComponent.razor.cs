/*
 * Renders a horizontally scrolling process-journey board, built by hand in BuildRenderTree, with
 * five columns stacked in four rows: header cards with KPI figures, intro cards, organization
 * cards and input/output cards. Most content is fixed markup strings and literal values. The intro
 * row reads from Items, the dashboard image depends on IsDashboardOpen, and the fullscreen button
 * calls the navigation service. The toolbar button flips IsDashboardOpen through an EventCallback
 * bound to this component, so the following re-render adds or drops the dashboard image. Every
 * helper writes into the same builder, so the nesting of elements depends on the order in which
 * BuildRenderTree calls them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget
{
    [Authorize]
    public class ProcessCockpitJourneyComponent : ComponentBase
    {
        /// <summary>
        /// A one-pixel horizontal rule, absolutely positioned and centred vertically. Each row and
        /// slot begins with it, so the line runs behind the slot content, which sits above it
        /// through relative z-[1].
        /// </summary>
        private const string LineMarkup = "<div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>";

        /// <summary>
        /// Placeholder organization row with the same h-6 height as OrganizationRow, so the three
        /// rows stay level across all five cards.
        /// </summary>
        private const string EmptyOrganizationRow = "<div class=\"relative flex items-center justify-center h-6\">" + LineMarkup + "</div>";

        /// <summary>
        /// Keeps the h-10 height of a filled slot but has no background or label, so the four slot
        /// positions stay aligned between columns while only the connecting line shows.
        /// </summary>
        private const string EmptySlot = "<div class=\"relative flex items-center justify-around\">" + LineMarkup + "<div class=\"w-full mx-4 relative z-[1] px-3 h-10\"></div></div>";

        /// <summary>
        /// The label, the count and the pinging green dot are literal text here, not computed from
        /// any data.
        /// </summary>
        private const string OrdersSlot = "<div class=\"relative flex items-center justify-center\">" + LineMarkup +
            "<div class=\"w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center justify-between border border-transparent\">" +
            "<div class=\"flex flex-col\"><span class=\"text-sm font-semibold truncate leading-tight\">Order</span><span class=\"text-xs truncate\">150 Orders</span></div>" +
            "<span class=\"relative flex h-2.5 w-2.5\"><span class=\"animate-ping absolute inline-flex h-full w-full rounded-full bg-green-600 opacity-75\"></span>" +
            "<span class=\"relative inline-flex rounded-full h-2.5 w-2.5 bg-green-600\"></span></span></div></div>";

        /// <summary>
        /// Same layout as OrdersSlot, but with a red border, red text, a warning icon and a red
        /// pinging dot in place of the green one.
        /// </summary>
        private const string InvoicesSlot = "<div class=\"relative flex items-center justify-center\">" + LineMarkup +
            "<div class=\"w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center justify-between border border-red-600\">" +
            "<div class=\"flex flex-col text-red-600\"><span class=\"text-sm font-semibold truncate leading-tight\">Supplier invoice</span>" +
            "<span class=\"text-xs truncate\"><i class=\"fas fa-triangle-exclamation\"></i> 300 Invoices</span></div>" +
            "<span class=\"relative flex h-2.5 w-2.5\"><span class=\"animate-ping absolute inline-flex h-full w-full rounded-full bg-red-600 opacity-75\"></span>" +
            "<span class=\"relative inline-flex rounded-full h-2.5 w-2.5 bg-red-600\"></span></span></div></div>";

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }
        
        [Inject]
        private IDispatcher Dispatcher { get; set; }
        
        /// <summary>
        /// Each tuple holds a title, a description, an image URL, a KPI image file name and a KPI
        /// label. RenderIntros reads only Item2 and Item3. Headers are listed separately in
        /// RenderJourneyHeaders, so adding an entry here adds an intro card without a matching
        /// header column.
        /// </summary>
        List<(string, string, string, string, string)> Items { get; set; } =
        [
            ("Procurement of Direct Materials", "This scope item enables the user to order direct materials. A seamless process is incorporated and ensures a stable and efficient process including all steps from the initial creation of a purchase requisition to the invoice creation and handling.", "https://storage.example/shared/b7e1ccef-bfab-4175-97f8-2445aef296b6.jpg", "kpi-01.png", "Cost per Invoice"),
            ("Goods receipt with yard management", "Yard Management (YM) extends warehouse management beyond the physical walls of the warehouse, enabling management and control from the time that goods are planned to arrive at the warehouse.", "https://storage.example/shared/36436c6c-ffbd-4de3-9b31-1b8d309d12c1.jpg", "kpi-02.png", "A/R as % of Revenue"),
            ("Goods receipt", "The goods receipt including storage is part of materials management process, responsible for the physical acceptance of delivered goods and materials, the necessary documentation, the dissemination of such goods and forwarding the input data (information flow, data transfer).", "https://storage.example/shared/1e8db245-1757-4235-9b16-e089f2cdce45.jpg", "kpi-03.png", "Performance"),
            ("Process vendor invoice", "Vendor invoices are requests for payment for products and services. Vendor invoices might represent a bill for ongoing services, or they can be based on purchase orders for specific items and services.", "https://storage.example/shared/process_vendor_invoice.jpg", "kpi-04.png", "Simulation"),
            ("Payment processing", "The Payment Processing sub process is a crucial component of any business operation that involves financial transactions. It involves the collection, verification, and processing of payments made by customers for goods or services rendered by the business. This sub process is designed to ensure that payments are received in a timely and secure manner, and that all financial records are accurate and up-to-date. ", "https://storage.example/shared/payment_processing.jpg", "kpi-04.png", "Simulation"),
        ];
        
        /// <summary>
        /// Passed to NavigateToCockpit when the fullscreen button is clicked.
        /// </summary>
        [Parameter] public Guid ElementId { get; init; }
        
        /// <summary>
        /// ToggleDashboard also changes this parameter locally. When the parent re-renders and
        /// supplies the parameter again, Blazor assigns the parent's value, which replaces the
        /// toggled one.
        /// </summary>
        [Parameter] public bool IsDashboardOpen { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals in each helper, in separate ranges (0–9, 10–17,
        /// 20–32, 40–44, 50–51, 60–68, 70–71, 90–97). Blazor's diff matches nodes by these numbers,
        /// so they must stay constant per call site rather than being computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex flex-col items-start");
            // The scroll area uses mandatory horizontal scroll snapping. The toolbar and the
            // optional dashboard image sit inside it and scroll with the columns.
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "w-full pt-12 pb-2 overflow-x-auto scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");
            builder.AddAttribute(6, "style", "scroll-snap-type: x mandatory;");
            RenderToolbar(builder);
            // Sequence 7 exists only while the dashboard is open, so the diff inserts or removes
            // just this node on each toggle.
            if (IsDashboardOpen)
            {
                builder.AddMarkupContent(7, "<div class=\"max-w-[1292px] mb-8\"><img src=\"/assets/images/process-journey/dashboard.png\"></div>");
            }
            // Each row helper opens its own flex row. Columns line up only by position: the n-th
            // child of every row belongs to the n-th column, so every row needs five children in
            // the same order.
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "flex flex-col gap-2.5 pb-4");
            RenderJourneyHeaders(builder);
            RenderIntros(builder);
            RenderOrganizations(builder);
            RenderInputsOutputs(builder);
            // These three closes match the elements opened at sequences 8, 4 and 2, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The fullscreen button is added after the scroll area closes, so it stays inside the
            // outer container but does not scroll sideways.
            RenderFullscreenButton(builder);
            builder.CloseElement();
        }

        /// <summary>
        /// Runs through an EventCallback created with this component as receiver, so Blazor
        /// re-renders the component once the handler returns.
        /// </summary>
        private void ToggleDashboard()
        {
            IsDashboardOpen = !IsDashboardOpen;
        }

        private void RenderToolbar(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "bg-trueGray-200 flex items-center justify-between text-trueGray-600 mb-1 w-full rounded font-semibold text-sm");
            // The empty div is the first of three children under justify-between. It keeps the
            // title in the middle and the button at the right edge.
            builder.AddMarkupContent(12, "<div></div>");
            builder.AddMarkupContent(13, "<span class=\"py-2 px-4\">Procure to Pay for direct materials</span>");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDashboard));
            builder.AddAttribute(16, "class", "bg-blue-600 hover:bg-blue-700 transition-all duration-300 font-medium inline-flex items-center gap-1 text-white px-4 py-2 rounded-r");
            builder.AddMarkupContent(17, "<span>Dashboard</span> <i class=\"fas fa-chevron-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Static because it uses only literals. The order of the five calls must match the column
        /// order of Items and of the other rows.
        /// </summary>
        private static void RenderJourneyHeaders(RenderTreeBuilder builder)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "flex gap-x-1 items-start sticky top-[35px] z-[3]");
            RenderJourneyHeader(builder, "Procurement of Direct Materials", "4350 Cases", "red", "blue-600", "45%", "32%", "bg-red-200");
            RenderJourneyHeader(builder, "Goods receipt with yard management", "2123 Cases", "amber", "blue-600", "38%", "12%", "bg-amber-200");
            // Passing null for the divider class drops the divider and the warning text, so this
            // column shows only its two KPI rows.
            RenderJourneyHeader(builder, "Goods receipt", "1823 Cases", "green", "blue-800", "57%", "0%", null);
            RenderJourneyHeader(builder, "Process vendor invoice", "4201 Cases", "red", "blue-600", "72%", "23%", "bg-red-200");
            RenderJourneyHeader(builder, "Payment processing", "3523 Cases", "amber", "blue-600", "34%", "14%", "bg-amber-200");
            builder.CloseElement();
        }

        /// <summary>
        /// Parameters are set by name, so each string must match a parameter on
        /// JourneyHeaderComponent. A name with no matching parameter fails when Blazor assigns the
        /// parameters.
        /// </summary>
        private static void RenderJourneyHeader(RenderTreeBuilder builder, string title, string kpiLabel, string kpiColor, string iconColor, string automationRate, string rework, string warningDividerClass)
        {
            builder.OpenComponent<JourneyHeaderComponent>(22);
            builder.AddComponentParameter(23, "Title", title);
            builder.AddComponentParameter(24, "KpiLabel", kpiLabel);
            builder.AddComponentParameter(25, "KpiColor", kpiColor);
            builder.AddComponentParameter(26, "Icon", "subprocess-plus");
            builder.AddComponentParameter(27, "IconColor", iconColor);
            // The fragment captures automationRate, rework and warningDividerClass, and only runs
            // when JourneyHeaderComponent renders it.
            builder.AddComponentParameter(28, "KpiContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(29, KpiRow("Automation rate", automationRate));
                content.AddMarkupContent(30, KpiRow("Rework", rework));
                if (warningDividerClass != null)
                {
                    // The class is joined into raw markup as it is, so the value has to be a valid
                    // class list.
                    content.AddMarkupContent(31, "<div class=\"my-2 h-px " + warningDividerClass + "\"></div>");
                    content.AddMarkupContent(32, "<div class=\"line-clamp-3\">The automation rate is lower than expected.</div>");
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a raw markup row with no HTML encoding. For example, KpiRow("Rework", "32%")
        /// gives "Rework" on the left and "32%" on the right.
        /// </summary>
        private static string KpiRow(string label, string value) =>
            "<div class=\"flex items-center justify-between w-full font-semibold\"><span>" + label + "</span> <span>" + value + "</span></div>";

        /// <summary>
        /// Not static because it reads Items. It emits one IntroComponent per entry, in list order,
        /// passing the description and the image URL.
        /// </summary>
        private void RenderIntros(RenderTreeBuilder builder)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "flex gap-x-1");
            foreach (var item in Items)
            {
                builder.OpenComponent<IntroComponent>(42);
                builder.AddComponentParameter(43, "Text", item.Item2);
                builder.AddComponentParameter(44, "ImageSrc", item.Item3);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// One card per column. The second argument picks which of the three rows shows the
        /// organization tag.
        /// </summary>
        private static void RenderOrganizations(RenderTreeBuilder builder)
        {
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "flex gap-x-1 relative items-start");
            RenderOrganizationCard(builder, 0, "Procurement", "Mara Holt");
            RenderOrganizationCard(builder, 1, "Logistics", "Owen Price");
            RenderOrganizationCard(builder, 1, "Logistics", "Lena Vance");
            RenderOrganizationCard(builder, 2, "Finance", "Ruth Calder");
            RenderOrganizationCard(builder, 2, "Finance", "Ruth Calder");
            builder.CloseElement();
        }

        /// <summary>
        /// Worked example: with activeRow 1, row 0 is empty, row 1 is the organization tag and row
        /// 2 is empty. Any value outside 0–2 gives three empty rows.
        /// </summary>
        private static void RenderOrganizationCard(RenderTreeBuilder builder, int activeRow, string organization, string owner)
        {
            var markup = new StringBuilder("<div class=\"space-y-2\">");
            for (var row = 0; row < 3; row++)
            {
                markup.Append(row == activeRow ? OrganizationRow(organization, owner) : EmptyOrganizationRow);
            }
            markup.Append("</div>");
            RenderGridCard(builder, "Organizations", "users", "yellow-500", markup.ToString());
        }

        /// <summary>
        /// The organization name and owner are joined into markup without encoding. The "A" badge
        /// is a fixed letter.
        /// </summary>
        private static string OrganizationRow(string organization, string owner) =>
            "<div class=\"relative flex items-center justify-center h-6 gap-2\">" + LineMarkup +
            "<div class=\"relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center\"><span>A</span></div>" +
            "<div class=\"relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1\"><span>" + organization + "</span> <small>(" + owner + ")</small></div></div>";

        /// <summary>
        /// Each card gets four slots, and slot position is what aligns the business objects across
        /// columns. The last two cards use the fixed OrdersSlot and InvoicesSlot blocks in
        /// positions two and four.
        /// </summary>
        private static void RenderInputsOutputs(RenderTreeBuilder builder)
        {
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "flex gap-x-1 items-start");
            RenderBusinessObjectCard(builder, ObjectSlot("Notification of requirements"), ObjectSlot("Order"), EmptySlot, EmptySlot);
            RenderBusinessObjectCard(builder, ObjectSlot("Notification of requirements"), EmptySlot, ObjectSlot("Delivery bill"), EmptySlot);
            RenderBusinessObjectCard(builder, EmptySlot, EmptySlot, ObjectSlot("Delivery bill"), EmptySlot);
            RenderBusinessObjectCard(builder, ObjectSlot("Notification of requirements"), OrdersSlot, ObjectSlot("Delivery bill"), InvoicesSlot);
            RenderBusinessObjectCard(builder, EmptySlot, OrdersSlot, EmptySlot, InvoicesSlot);
            builder.CloseElement();
        }

        /// <summary>
        /// Joins the slots in argument order. Any count is accepted, but every call here passes
        /// four so the rows stay level between columns.
        /// </summary>
        private static void RenderBusinessObjectCard(RenderTreeBuilder builder, params string[] slots)
        {
            var markup = "<div class=\"space-y-4\"><div><label class=\"px-4 text-trueGray-400 text-xs font-semibold\">Business object</label><div class=\"my-2 space-y-2\">" +
                string.Concat(slots) + "</div></div></div>";
            RenderGridCard(builder, "Inputs / Outputs", "arrow-right-from-line", "blue-600", markup);
        }

        /// <summary>
        /// The name is inserted into markup as it is. Unlike OrdersSlot, this slot has no count
        /// line and no status dot.
        /// </summary>
        private static string ObjectSlot(string name) =>
            "<div class=\"relative flex items-center justify-center\">" + LineMarkup +
            "<div class=\"w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center border border-transparent\"><span class=\"text-sm font-semibold truncate\">" + name + "</span></div></div>";

        /// <summary>
        /// Shared wrapper for the organization and input/output cards. The whole body is added as a
        /// single markup node inside the Content fragment.
        /// </summary>
        private static void RenderGridCard(RenderTreeBuilder builder, string title, string icon, string iconColor, string markup)
        {
            builder.OpenComponent<GridCardComponent>(60);
            builder.AddComponentParameter(61, "Title", title);
            builder.AddComponentParameter(62, "Icon", icon);
            builder.AddComponentParameter(63, "IconColor", iconColor);
            // Every card gets the same fixed Count of "4" and is rendered open without padding,
            // whatever its content.
            builder.AddComponentParameter(64, "Count", "4");
            builder.AddComponentParameter(65, "IsOpen", true);
            builder.AddComponentParameter(66, "Padding", false);
            builder.AddComponentParameter(67, "Content", (RenderFragment)(content => content.AddMarkupContent(68, markup)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Not static because the click handler reads NavigationService and ElementId when it
        /// fires.
        /// </summary>
        private void RenderFullscreenButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "flex justify-center w-full mt-4");
            builder.OpenElement(92, "button");
            builder.AddAttribute(93, "class", "btn btn--dark space-x-2 rounded-full");
            builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                NavigationService.NavigateToCockpit(ElementId, "");
            }));
            builder.AddMarkupContent(95, "<i class=\"fas fa-up-right-and-down-left-from-center\"></i> ");
            builder.OpenElement(96, "span");
            // The label is looked up by resource key and added with AddContent, which encodes the
            // text, unlike the raw markup strings used elsewhere.
            builder.AddContent(97, Localizer["Journal_Graphic_Fullscreen"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
