/*
 * Renders a fixed procure-to-pay process matrix: a toolbar with a dashboard toggle, then rows of
 * cards laid out as five columns, one per journey step. BuildRenderTree writes every frame by hand
 * with RenderTreeBuilder and hands each card to helpers that either add child component frames
 * inside their own region or return HTML strings, which Markup wraps as RenderFragments. Two
 * boolean flags decide what is shown: the toolbar button flips the dashboard image, and every
 * journey header's details click, plus the detail panel's close callback, flips one shared detail
 * flag. Rows that loop over Items and rows with five written-out calls must keep the same column
 * count to line up.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using Fluxor;


namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class MatrixComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    /// <summary>
    /// Flipped by the toolbar button's click handler; when true, the dashboard image is rendered
    /// between the toolbar and the matrix.
    /// </summary>
    private bool IsDashboardOpen { get; set; } = false;
    /// <summary>
    /// One flag shared by all five journey headers and the detail panel, so any header's details
    /// click opens the same single DetailComponent.
    /// </summary>
    private bool IsDetailVisible { get; set; } = false;
    /// <summary>
    /// Used as both the open and the close callback. EventCallback.Factory.Create with this as
    /// receiver makes the component re-render after the call, so the panel appears or disappears at
    /// once.
    /// </summary>
    private void ToggleDetail() { IsDetailVisible = !IsDetailVisible; }

    /// <summary>
    /// One tuple per matrix column, in column order. Description and src feed the intro row, kpi
    /// and Text feed the KPI row, and the later rows loop over this list only to emit one card per
    /// column.
    /// </summary>
    private List<(string Title, string Description, string src, string kpi, string Text)> Items { get; set; } = new()
    {
        (
            "Procurement of Direct Materials",
            "This scope item enables the user to order direct materials. A seamless process is incorporated and ensures a stable and efficient process including all steps from the initial creation of a purchase requisition to the invoice creation and handling.",
            "https://storage.example/shared/b7e1ccef-bfab-4175-97f8-2445aef296b6.jpg",
            "kpi-01.png",
            "Cost per Invoice"
        ),
        (
            "Goods receipt with yard management",
            "Yard Management (YM) extends warehouse management beyond the physical walls of the warehouse, enabling management and control from the time that goods are planned to arrive at the warehouse.",
            "https://storage.example/shared/36436c6c-ffbd-4de3-9b31-1b8d309d12c1.jpg",
            "kpi-02.png",
            "A/R as % of Revenue"
        ),
        (
            "Goods receipt",
            "The goods receipt including storage is part of materials management process, responsible for the physical acceptance of delivered goods and materials, the necessary documentation, the dissemination of such goods and forwarding the input data (information flow, data transfer).",
            "https://storage.example/shared/1e8db245-1757-4235-9b16-e089f2cdce45.jpg",
            "kpi-03.png",
            "Performance"
        ),
        (
            "Process vendor invoice",
            "Vendor invoices are requests for payment for products and services. Vendor invoices might represent a bill for ongoing services, or they can be based on purchase orders for specific items and services.",
            "https://storage.example/shared/process_vendor_invoice.jpg",
            "kpi-04.png",
            "Simulation"
        ),
        (
            "Payment processing",
            "The Payment Processing sub process is a crucial component of any business operation that involves financial transactions. It involves the collection, verification, and processing of payments made by customers for goods or services rendered by the business. This sub process is designed to ensure that payments are received in a timely and secure manner, and that all financial records are accurate and up-to-date. ",
            "https://storage.example/shared/payment_processing.jpg",
            "kpi-04.png",
            "Simulation"
        )
    };

    /// <summary>
    /// A 1px horizontal rule centered absolutely in its parent. Lanes and slots draw it behind
    /// their content, so the line appears to run across each row.
    /// </summary>
    private const string Line = "<div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>";
    /// <summary>
    /// Has the same h-6 height and rule as a filled organization lane, so a column without an entry
    /// in a lane still keeps that row aligned with its neighbours.
    /// </summary>
    private const string EmptyLane = "<div class=\"relative flex items-center justify-center h-6\">" + Line + "</div>";
    /// <summary>
    /// Keeps the h-10 box of ObjectSlot but with no background or text. Passed in place of a
    /// business object, it holds that row's height so slots line up across columns.
    /// </summary>
    private const string EmptySlot = "<div class=\"relative flex items-center justify-around\">" + Line + "\r\n<div class=\"w-full mx-4 relative z-[1] px-3 h-10\"></div></div>";
    /// <summary>
    /// Prefixed to a caption in LiveObjectSlot; the trailing space separates the icon from the
    /// count text.
    /// </summary>
    private const string AlertIcon = "<i class=\"fas fa-triangle-exclamation\"></i> ";

    /// <summary>
    /// Sequence numbers are fixed per source position, not per item. Blazor's diff matches frames
    /// by them, so loops reuse one number for every iteration, and helpers open a region so they
    /// can restart their own numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "overflow-auto w-full");

        builder.OpenElement(2, "div");
        // Sticky at top-0 with the highest z-index here, so the toolbar stays above the journey
        // headers, which stick just below it.
        builder.AddAttribute(3, "class", "sticky top-0 z-[4] bg-trueGray-200 flex items-center justify-between text-trueGray-600 mb-1 w-full rounded font-semibold text-sm");
        // An empty div fills the first slot of justify-between, so the title sits centered and the
        // button is pushed right.
        builder.AddMarkupContent(4, "<div></div>\r\n        ");
        builder.AddMarkupContent(5, "<span class=\"py-2 px-4\">Procure to Pay for direct materials</span>\r\n        ");
        builder.OpenElement(6, "button");
        // The lambda only flips the flag. Because the callback's receiver is this component,
        // Blazor re-renders after the click and the if block below picks up the new value.
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsDashboardOpen = !IsDashboardOpen));
        builder.AddAttribute(8, "class", "bg-blue-600 hover:bg-blue-700 transition-all duration-300 font-medium inline-flex items-center gap-1 text-white px-4 py-2 rounded-r");
        builder.AddMarkupContent(9, "<span>Dashboard</span> \r\n            <i class=\"fas fa-chevron-down\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        // Rendered as a sibling between the toolbar and the matrix, so opening it pushes the
        // matrix down instead of overlaying it.
        if (IsDashboardOpen)
        {
            builder.AddMarkupContent(10, "<div class=\"max-w-[1292px] mb-8\"><img src=\"/assets/images/process-journey/dashboard.png\"></div>");
        }

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "flex flex-col gap-2.5 pb-20");

        builder.OpenElement(13, "div");
        // Sticky at top-[35px] with z-[3], one level under the toolbar, so the headers stay pinned
        // beneath it while the card rows scroll.
        builder.AddAttribute(14, "class", "flex gap-x-1 items-start sticky top-[35px] z-[3]");
        // Each header gets its own sequence, and AddJourneyHeader opens a region on it. The third
        // header passes no alert color to KpiSummary, so only its two summary rows render, with no
        // divider or warning.
        AddJourneyHeader(builder, 15, "Procurement of Direct Materials", "4350 Cases", "red", "blue-600", KpiSummary("45%", "32%", "red"));
        AddJourneyHeader(builder, 16, "Goods receipt with yard management", "2123 Cases", "amber", "blue-600", KpiSummary("38%", "12%", "amber"));
        AddJourneyHeader(builder, 17, "Goods receipt", "1823 Cases", "green", "blue-800", KpiSummary("57%", "0%", null));
        AddJourneyHeader(builder, 18, "Process vendor invoice", "4201 Cases", "red", "blue-600", KpiSummary("72%", "23%", "red"));
        AddJourneyHeader(builder, 19, "Payment processing", "3523 Cases", "amber", "blue-600", KpiSummary("34%", "14%", "amber"));
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "flex gap-x-1");
        // One IntroComponent per Items entry, all at sequence 22; the diff tells them apart by
        // position in the list.
        foreach (var item in Items)
        {
            builder.OpenComponent<IntroComponent>(22);
            builder.AddComponentParameter(23, "Text", item.Description);
            builder.AddComponentParameter(24, "ImageSrc", item.src);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "flex gap-x-1 relative items-start");
        // The first argument of OrganizationLanes picks which of three lanes is filled. Columns
        // one to five fill lanes 0, 1, 1, 2 and 2, so the badge steps down one lane per
        // department.
        AddGridCard(builder, 27, "Organizations", "users", "yellow-500", "4", Markup(OrganizationLanes(0, "Procurement", "Alex Carter")), isOpen: true, padding: false);
        AddGridCard(builder, 28, "Organizations", "users", "yellow-500", "4", Markup(OrganizationLanes(1, "Logistics", "Jordan Miles")), isOpen: true, padding: false);
        AddGridCard(builder, 29, "Organizations", "users", "yellow-500", "4", Markup(OrganizationLanes(1, "Logistics", "Taylor Brooks")), isOpen: true, padding: false);
        AddGridCard(builder, 30, "Organizations", "users", "yellow-500", "4", Markup(OrganizationLanes(2, "Finance", "Morgan Lee")), isOpen: true, padding: false);
        AddGridCard(builder, 31, "Organizations", "users", "yellow-500", "4", Markup(OrganizationLanes(2, "Finance", "Morgan Lee")), isOpen: true, padding: false);
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "flex gap-x-1 items-start");
        // Every column passes exactly four slots, filled or EmptySlot, so each business-object
        // position stays at the same height in every column.
        AddGridCard(builder, 34, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "4",
            Markup(BusinessObjects(ObjectSlot("Notification of requirements"), ObjectSlot("Order"), EmptySlot, EmptySlot)), isOpen: true, padding: false);
        AddGridCard(builder, 35, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "4",
            Markup(BusinessObjects(ObjectSlot("Notification of requirements"), EmptySlot, ObjectSlot("Delivery note"), EmptySlot)), isOpen: true, padding: false);
        AddGridCard(builder, 36, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "4",
            Markup(BusinessObjects(EmptySlot, EmptySlot, ObjectSlot("Delivery note"), EmptySlot)), isOpen: true, padding: false);
        // LiveObjectSlot adds a pulsing status dot. The alert flag turns the supplier-invoice slot
        // red with a red border, and its caption starts with the warning icon markup.
        AddGridCard(builder, 37, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "4",
            Markup(BusinessObjects(ObjectSlot("Notification of requirements"), LiveObjectSlot("Order", "150 Orders", false), ObjectSlot("Delivery note"), LiveObjectSlot("Supplier invoice", AlertIcon + "300 Invoices", true))), isOpen: true, padding: false);
        AddGridCard(builder, 38, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "4",
            Markup(BusinessObjects(EmptySlot, LiveObjectSlot("Order", "150 Orders", false), EmptySlot, LiveObjectSlot("Supplier invoice", AlertIcon + "300 Invoices", true))), isOpen: true, padding: false);
        builder.CloseElement();

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "flex gap-x-1");
        // The Count argument is a literal string passed as is; it is not counted from the tasks
        // added in the fragment. The tasks lambda receives the fragment's own builder, so its
        // sequences start again at 0.
        AddGridCard(builder, 41, "Activities", "evvitor-task", "blue-500", "6", ActivityList(tasks =>
        {
            AddTask(tasks, 0, "Create purchase requisition", "1972 Cases", "green");
            AddTask(tasks, 1, "Perform a factual check");
            // Passing errorCases as well as a KPI label marks the task important and attaches a
            // hover panel showing the case count; see AddTask.
            AddTask(tasks, 2, "Carry out a check for the necessity of an invitation to tender", "2103 Cases", "red", "2103");
            AddTask(tasks, 3, "Complete purchase requisition");
            AddTask(tasks, 4, "Check purchase requisition");
            AddTask(tasks, 5, "Create Purchase Order");
        }), isOpen: true, iconLib: "kit");
        AddGridCard(builder, 42, "Activities", "evvitor-task", "blue-500", "10", ActivityList(tasks =>
        {
            AddTask(tasks, 0, "Vehicle arrives at the parking lot");
            AddTask(tasks, 1, "Organize storage space", "1928 Cases", "green");
            AddTask(tasks, 2, "Unload transport unit/vehicle");
            AddTask(tasks, 3, "Mark released material by stock category");
            AddTask(tasks, 4, "Post goods receipt", "2031 Cases", "green");
            AddTask(tasks, 5, "Store material", "1822 Cases", "yellow");
            AddTask(tasks, 6, "Count material when storing");
            AddTask(tasks, 7, "Book difference an order new delivery note");
            AddTask(tasks, 8, "Book warehousing");
            AddTask(tasks, 9, "Store material and provide for delivery");
        }), isOpen: true, iconLib: "kit");
        AddGridCard(builder, 43, "Activities", "evvitor-task", "blue-500", "2", ActivityList(tasks =>
        {
            AddTask(tasks, 0, "Count provided material before storing");
            AddTask(tasks, 1, "Book warehousing");
        }), isOpen: true, iconLib: "kit");
        AddGridCard(builder, 44, "Activities", "evvitor-task", "blue-500", "8", ActivityList(tasks =>
        {
            AddTask(tasks, 0, "Create invoice item");
            AddTask(tasks, 1, "Check invoice", "1973 Cases", "red", "1973");
            AddTask(tasks, 2, "Send invoice to department");
            AddTask(tasks, 3, "Release invoice", "2118 Cases", "green");
            AddTask(tasks, 4, "Return invoice to Accounts Payable", "2053 Cases", "yellow");
            AddTask(tasks, 5, "Allocate and enter invoice");
            AddTask(tasks, 6, "Create payment proposal");
            AddTask(tasks, 7, "Send out payment proposal");
        }), isOpen: true, iconLib: "kit");
        AddGridCard(builder, 45, "Activities", "evvitor-task", "blue-500", "8", ActivityList(tasks =>
        {
            AddTask(tasks, 0, "Receive Payment", "2041 Cases", "yellow");
            AddTask(tasks, 1, "Verify Payment", "1871 Cases", "red", "1871");
            AddTask(tasks, 2, "Record Payment", "1904 Cases", "green");
            AddTask(tasks, 3, "Allocate Payment", "2008 Cases", "yellow");
            AddTask(tasks, 4, "Reconcile Payment", "2195 Cases", "green");
            AddTask(tasks, 5, "Process Refunds");
            AddTask(tasks, 6, "Generate Reports");
        }), isOpen: true, iconLib: "kit");
        builder.CloseElement();

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "flex gap-x-1 items-start");
        foreach (var item in Items)
        {
            // The KPI row is the only looped row that reads per-item data: kpi names the image
            // file and Text labels the link button beneath it.
            AddGridCard(builder, 48, "KPI", "gauge-simple-high", "amber-700", "5", KpiContent(item.kpi, item.Text), isOpen: true);
        }
        builder.CloseElement();

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "flex gap-x-1 items-start");
        // The discard variable shows that these rows use Items only for their length: every column
        // gets the same card.
        foreach (var _ in Items)
        {
            // ApplicationButton returns raw HTML. The two buttons are joined and wrapped in a
            // space-y-1 div before Markup turns the string into a fragment.
            AddGridCard(builder, 51, "Applications", "box", "sky-500", "4",
                Markup("<div class=\"space-y-1\">" + ApplicationButton("Automate risk calculation", "fa-play") + "\r\n" + ApplicationButton("Evvitor Action Center", "fa-user-robot") + "</div>"), isOpen: true);
        }
        builder.CloseElement();

        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "flex gap-x-1 items-start");
        foreach (var _ in Items)
        {
            AddGridCard(builder, 54, "Documents", "file", "trueGray-500", "4", DocumentsContent());
        }
        builder.CloseElement();

        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "flex gap-x-1 items-start");
        foreach (var _ in Items)
        {
            AddGridCard(builder, 57, "Requirements", "lightbulb", "violet-800", "4",
                Markup(LinkList("fa-link", "Automate invoice", "Optimize bookings", "Establish new controls")));
        }
        builder.CloseElement();

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "flex gap-x-1 items-start");
        foreach (var _ in Items)
        {
            AddGridCard(builder, 60, "Risks", "triangle-exclamation", "red-600", "3",
                Markup(LinkList("fa-link", "Production delay", "Late delivery goods")));
        }
        builder.CloseElement();

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "flex gap-x-1 items-start");
        foreach (var _ in Items)
        {
            // Passing null as the icon makes LinkList render the entries without a trailing icon
            // element.
            AddGridCard(builder, 63, "Controls", "file", "trueGray-700", "7",
                Markup(LinkList(null, "Measurement", "Monitoring")));
        }
        builder.CloseElement();

        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "flex gap-x-1 items-start");
        foreach (var _ in Items)
        {
            AddGridCard(builder, 66, "Opportunities", "arrow-trend-up", "cyan-500", "2",
                Markup(LinkList(null, "Customer satisfaction", "Savings")));
        }
        builder.CloseElement();

        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "flex gap-x-1 items-start");
        foreach (var _ in Items)
        {
            AddGridCard(builder, 69, "Standards", "check", "stone-400", "2",
                Markup(LinkList("fa-file-pdf", "Standard no. 01", "Standard no. 02")));
        }
        builder.CloseElement();

        // Closes the matrix container opened at sequence 11, then the scrolling wrapper opened at
        // sequence 0.
        builder.CloseElement();
        builder.CloseElement();

        // Rendered after the scrolling wrapper closes, so the panel is a sibling of the matrix,
        // not part of its scroll area.
        if (IsDetailVisible)
        {
            builder.OpenComponent<DetailComponent>(70);
            builder.AddComponentParameter(71, "OnClose", EventCallback.Factory.Create(this, ToggleDetail));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Opening a region on the caller's sequence gives the header its own numbering space, so the
    /// inner sequences 0 to 7 can be reused by every call. The Icon parameter is fixed; only the
    /// other values vary per column.
    /// </summary>
    private void AddJourneyHeader(RenderTreeBuilder builder, int sequence, string title, string kpiLabel, string kpiColor, string iconColor, RenderFragment kpiContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<JourneyHeaderComponent>(0);
        // Every header gets the same ToggleDetail callback, so clicking details on any column
        // opens the one shared panel.
        builder.AddComponentParameter(1, "OnDetailsClick", EventCallback.Factory.Create(this, ToggleDetail));
        builder.AddComponentParameter(2, "Title", title);
        builder.AddComponentParameter(3, "KpiLabel", kpiLabel);
        builder.AddComponentParameter(4, "KpiColor", kpiColor);
        builder.AddComponentParameter(5, "Icon", "subprocess-plus");
        builder.AddComponentParameter(6, "IconColor", iconColor);
        builder.AddComponentParameter(7, "KpiContent", kpiContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Optional settings are nullable, and a parameter is added only when a value is given. When a
    /// value is left out, GridCardComponent keeps its own default instead of receiving null or
    /// false. Skipping sequences 3, 6 or 7 is allowed, since sequences need only rise in code
    /// order.
    /// </summary>
    private static void AddGridCard(RenderTreeBuilder builder, int sequence, string title, string icon, string iconColor, string count, RenderFragment content, bool? isOpen = null, bool? padding = null, string? iconLib = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridCardComponent>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddComponentParameter(2, "Icon", icon);
        if (iconLib != null)
        {
            builder.AddComponentParameter(3, "IconLib", iconLib);
        }
        builder.AddComponentParameter(4, "IconColor", iconColor);
        builder.AddComponentParameter(5, "Count", count);
        if (isOpen.HasValue)
        {
            builder.AddComponentParameter(6, "IsOpen", isOpen.Value);
        }
        if (padding.HasValue)
        {
            builder.AddComponentParameter(7, "Padding", padding.Value);
        }
        builder.AddComponentParameter(8, "Content", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// A task with no kpiLabel renders only its title. With a label it is marked Kpi and Live with
    /// the given color. With errorCases too, it is marked important and gets a hover panel. For
    /// example, AddTask(tasks, 2, title, "2103 Cases", "red", "2103") yields label "2103 Cases",
    /// red live color, KpiImportant, and a panel showing Cases 2103 with a fixed error rate of 15%.
    /// </summary>
    private static void AddTask(RenderTreeBuilder builder, int sequence, string title, string? kpiLabel = null, string? liveColor = null, string? errorCases = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TaskComponent>(0);
        builder.AddComponentParameter(1, "Title", title);
        if (kpiLabel != null)
        {
            builder.AddComponentParameter(2, "Kpi", true);
            builder.AddComponentParameter(3, "KpiLabel", kpiLabel);
            // errorCases is checked twice so that the KpiImportant flag and the KpiContent panel,
            // sequences 4 and 7, stay in rising order around the Live parameters.
            if (errorCases != null)
            {
                builder.AddComponentParameter(4, "KpiImportant", true);
            }
            builder.AddComponentParameter(5, "Live", true);
            builder.AddComponentParameter(6, "LiveColor", liveColor);
            if (errorCases != null)
            {
                builder.AddComponentParameter(7, "KpiContent", Markup(
                    "<div class=\"space-y-1\"><dl><div class=\"grid grid-cols-2\"><dt>Cases</dt>\r\n" +
                    $"<dd class=\"font-semibold\">{errorCases}</dd></div>\r\n" +
                    "<div class=\"grid grid-cols-2\"><dt>Error rate</dt>\r\n<dd class=\"font-semibold\">15%</dd></div></dl>\r\n" +
                    "<p class=\"line-clamp-3 leading-tight\">Error rate exceeded</p></div>"));
            }
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// A single markup frame needs only sequence 0, since the fragment has no other frames to diff
    /// against.
    /// </summary>
    private static RenderFragment Markup(string markup) => builder => builder.AddMarkupContent(0, markup);

    /// <summary>
    /// Always renders the automation-rate and rework rows. A non-null alertColor adds a divider
    /// tinted bg-{alertColor}-200 and a fixed warning line. For example, KpiSummary("45%", "32%",
    /// "red") yields both rows, a bg-red-200 divider and the warning text.
    /// </summary>
    private static RenderFragment KpiSummary(string automationRate, string rework, string? alertColor) => builder =>
    {
        builder.AddMarkupContent(0, SummaryRow("Automation rate", automationRate));
        builder.AddMarkupContent(1, SummaryRow("Rework", rework));
        if (alertColor != null)
        {
            builder.AddMarkupContent(2, $"<div class=\"my-2 h-px bg-{alertColor}-200\"></div>");
            builder.AddMarkupContent(3, "<div class=\"line-clamp-3\">The automation rate is lower than expected.</div>");
        }
    };

    private static string SummaryRow(string label, string value) =>
        $"<div class=\"flex items-center justify-between w-full font-semibold\"><span>{label}</span>\r\n<span>{value}</span></div>";

    /// <summary>
    /// Builds three lanes, filling only the one at activeLane. For activeLane 1, lanes 0 and 2
    /// become EmptyLane and lane 1 shows the badge with department and owner. An index outside 0 to
    /// 2 leaves all three lanes empty.
    /// </summary>
    private static string OrganizationLanes(int activeLane, string department, string owner)
    {
        var lanes = new string[3];
        for (var i = 0; i < lanes.Length; i++)
        {
            lanes[i] = i == activeLane
                ? "<div class=\"relative flex items-center justify-center h-6 gap-2\">" + Line + "\r\n" +
                  "<div class=\"relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center\"><span>A</span></div>\r\n" +
                  $"<div class=\"relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1\"><span>{department}</span> <small>({owner})</small></div></div>"
                : EmptyLane;
        }
        // Lanes are joined with CRLF in index order, so the filled lane's position in the array is
        // its row.
        return "<div class=\"space-y-2\">" + string.Join("\r\n", lanes) + "</div>";
    }

    /// <summary>
    /// Joins the given slots in order under a fixed label. The number of slots a caller passes sets
    /// the number of rows in that card.
    /// </summary>
    private static string BusinessObjects(params string[] slots) =>
        "<div class=\"space-y-4\"><div><label class=\"px-4 text-trueGray-400 text-xs font-semibold\">Business object</label>\r\n<div class=\"my-2 space-y-2\">" +
        string.Join("\r\n", slots) + "</div></div></div>";

    private static string ObjectSlot(string name) =>
        "<div class=\"relative flex items-center justify-center\">" + Line + "\r\n" +
        $"<div class=\"w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center border border-transparent\"><span class=\"text-sm font-semibold truncate\">{name}</span></div></div>";

    /// <summary>
    /// The alert flag picks all three style variants at once: red dot, red border and red text when
    /// true, green dot with a transparent border and default text when false.
    /// </summary>
    private static string LiveObjectSlot(string name, string caption, bool alert)
    {
        var color = alert ? "red" : "green";
        var border = alert ? "border-red-600" : "border-transparent";
        var column = alert ? "flex flex-col text-red-600" : "flex flex-col";
        return "<div class=\"relative flex items-center justify-center\">" + Line + "\r\n" +
               $"<div class=\"w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center justify-between border {border}\"><div class=\"{column}\"><span class=\"text-sm font-semibold truncate leading-tight\">{name}</span>\r\n" +
               $"<span class=\"text-xs truncate\">{caption}</span></div>\r\n" +
               $"<span class=\"relative flex h-2.5 w-2.5\"><span class=\"animate-ping absolute inline-flex h-full w-full rounded-full bg-{color}-600 opacity-75\"></span>\r\n" +
               $"<span class=\"relative inline-flex rounded-full h-2.5 w-2.5 bg-{color}-600\"></span></span></div></div>";
    }

    /// <summary>
    /// Puts a filter bar above the caller's task fragment. The bar is a Dropdown toggle labelled
    /// All, with an empty content panel, placed over the left padding of a text input. The tasks
    /// fragment is then inserted as one content frame inside the list container.
    /// </summary>
    private static RenderFragment ActivityList(RenderFragment tasks) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");
        builder.OpenElement(2, "div");
        // Absolutely positioned at the left of the relative wrapper with z-[2], so the dropdown
        // toggle sits over the input's pl-11 padding and not under its text.
        builder.AddAttribute(3, "class", "absolute left-1 top-1/2 -translate-y-1/2 z-[2]");
        builder.OpenComponent<Dropdown>(4);
        builder.AddComponentParameter(5, "Placement", TooltipPlacement.BottomStart);
        builder.AddComponentParameter(6, "Toggle", Markup("<button class=\"px-1.5 py-1 rounded-sm text-sm bg-trueGray-200 text-trueGray-500\"><span>All</span>\r\n<i class=\"fas fa-caret-down\"></i></button>"));
        builder.AddComponentParameter(7, "Content", Markup("<div class=\"px-4 py-3 space-y-3 w-full max-w-sm\"></div>"));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(8, "<input class=\"overflow-hidden placeholder-trueGray-400 pl-11 pr-1 py-1 border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm outline-none focus:ring-1 focus:ring-trueGray-400 focus:border-trueGray-400 text-sm\" name=\"filter\" type=\"text\" placeholder=\"Type to filter list\" autocomplete=\"on\">\r\n<i class=\"fas fa-filter absolute pointer-events-none right-1.5 top-1/2 -translate-y-1/2 text-trueGray-400\"></i>");
        builder.CloseElement();
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "my-2 space-y-2");
        builder.AddContent(11, tasks);
        builder.CloseElement();
    };

    /// <summary>
    /// The image path is the given file name appended to a fixed assets folder, and text is added
    /// with AddContent as plain text under the image. A second link block with a fixed label is
    /// always appended.
    /// </summary>
    private static RenderFragment KpiContent(string image, string text) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "space-y-1");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "rounded bg-trueGray-100 overflow-hidden");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "relative");
        builder.OpenElement(6, "img");
        builder.AddAttribute(7, "src", "/assets/images/process-journey/" + image);
        builder.AddAttribute(8, "class", "object-cover w-full h-full");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "class", "flex w-full items-center justify-between p-2 bg-trueGray-200 text-trueGray-600 text-sm");
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "font-medium");
        builder.AddContent(13, text);
        builder.CloseElement();
        builder.AddMarkupContent(14, "<i class=\"fas fa-fw fa-link\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(15, "<div class=\"rounded bg-trueGray-100 overflow-hidden\"><button class=\"flex w-full items-center justify-between p-2 bg-trueGray-200 text-trueGray-600 text-sm\"><span class=\"font-medium\">Cash discount loss</span>\r\n<i class=\"fas fa-fw fa-link\"></i></button></div>");
        builder.CloseElement();
    };

    /// <summary>
    /// The icon argument is added as an extra class on the icon element, so callers pass a full
    /// icon class name such as fa-play.
    /// </summary>
    private static string ApplicationButton(string title, string icon) =>
        "<button class=\"text-sky-500 rounded p-2 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\">" +
        $"<span class=\"font-medium text-sm\">{title}</span>\r\n<i class=\"fas fa-fw {icon}\"></i></button>";

    /// <summary>
    /// Both document groups are the same for every column; only the name and tag passed to
    /// AddDocumentGroup differ between the two.
    /// </summary>
    private static RenderFragment DocumentsContent() => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "space-y-1");
        AddDocumentGroup(builder, 2, "Standard no. 01", "yellow", "Template");
        AddDocumentGroup(builder, 3, "Guideline", "trueGray", "Guideline");
        builder.CloseElement();
    };

    /// <summary>
    /// Like the other builder helpers, it opens a region on the caller's sequence so its inner
    /// numbering from 0 can be reused. The header carries the name and a Tag component; the two
    /// attachment buttons below are fixed markup.
    /// </summary>
    private static void AddDocumentGroup(RenderTreeBuilder builder, int sequence, string name, string tagColor, string tagTitle)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rounded ring-1 ring-inset ring-trueGray-200 outline-none overflow-hidden");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-center justify-between mb-1 pt-2 px-2");
        builder.AddMarkupContent(4, $"<span class=\"font-medium text-sm\">{name}</span>\r\n");
        builder.OpenComponent<Tag>(5);
        builder.AddComponentParameter(6, "Color", tagColor);
        builder.AddComponentParameter(7, "Title", tagTitle);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(8,
            "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\">" +
            "<button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-file-pdf text-trueGray-400\"></i>\r\n<span>Name of Attachment</span></button>\r\n" +
            "<button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-globe text-trueGray-400\"></i>\r\n<span>Name of another Attachment</span></button></div>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Each entry becomes a button row; a non-null icon class adds a trailing icon element to every
    /// row. With no entries, the result is an empty list container.
    /// </summary>
    private static string LinkList(string? icon, params string[] entries)
    {
        // Select is lazy, so the buttons are only built when string.Join enumerates them in the
        // return statement.
        var buttons = entries.Select(entry =>
            $"<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>{entry}</span>" +
            (icon != null ? $"\r\n<i class=\"fas fa-fw {icon}\"></i>" : string.Empty) +
            "</button>");
        return "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\">" + string.Join("\r\n", buttons) + "</div>";
    }
}
