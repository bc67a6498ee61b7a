/*
 * Builds a six-column overview grid by writing the Blazor render tree by hand instead of from
 * Razor markup. BuildRenderTree lays the grid out row by row: a sticky title bar with a dashboard
 * toggle, an optional strip of dashboard tiles, then rows of journey headers, intros, organisation
 * cards, activity cards, KPI cards and several item rows, and finally an optional detail panel.
 * Two boolean properties hold all of the component's mutable state. Button and header callbacks
 * flip those flags, and the component then re-renders. Private helpers render one card or one row
 * each, and each wraps its output in a region so that it can number its frames from zero.
 */
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip.Popper;

using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;

[Authorize]
public class MatrixComponent : ComponentBase
{
    /// <summary>
    /// Markup for an organisation row with no entry. BuildOrganisationRows uses it for every row
    /// index except the active one.
    /// </summary>
    private const string EmptyOrganisationRowMarkup =
        "<div class=\"relative flex items-center justify-center h-6\"><div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div></div>";

    /// <summary>
    /// The filter button, filter menu and filter input below are fixed markup for the filter area
    /// of each activities card; no handler or binding is attached to them here.
    /// </summary>
    private const string FilterToggleMarkup =
        "<button class=\"px-1.5 py-1 rounded-sm text-sm bg-trueGray-200 text-trueGray-500\"><span>All</span>\r\n<i class=\"fas fa-caret-down\"></i></button>";

    private const string FilterMenuMarkup = "<div class=\"px-4 py-3 space-y-3 w-full max-w-sm\"></div>";

    private const string FilterInputMarkup =
        "\r\n<input class=\"overflow-hidden placeholder-trueGray-400 pl-11 pr-1 py-1 border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm outline-none focus:ring-1 focus:ring-trueGray-400 focus:border-trueGray-400 text-sm\" name=\"filter\" type=\"text\" placeholder=\"Type to filter list\" autocomplete=\"on\">\r\n"
        + "<i class=\"fas fa-filter absolute pointer-events-none right-1.5 top-1/2 -translate-y-1/2 text-trueGray-400\"></i>";

    /// <summary>
    /// Extra KPI content that RenderTask adds only to tasks whose Important flag is true.
    /// </summary>
    private const string ImportantKpiMarkup =
        "<div class=\"space-y-1\"><dl><div class=\"grid grid-cols-2\"><dt>Cases</dt>\r\n<dd class=\"font-semibold\">5800</dd></div>\r\n"
        + "<div class=\"grid grid-cols-2\"><dt>Fehlerquote</dt>\r\n<dd class=\"font-semibold\">15%</dd></div></dl>\r\n"
        + "<p class=\"line-clamp-3 leading-tight\">Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam era…</p></div>";

    /// <summary>
    /// Passed as KpiContent to only one journey header, the second one; the other headers get no
    /// KpiContent parameter at all.
    /// </summary>
    private const string HeaderKpiText =
        "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam era";

    /// <summary>
    /// RenderDocumentGroup appends this markup under every group, so each document group shows the
    /// same two attachment entries.
    /// </summary>
    private const string AttachmentsMarkup =
        "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\"><button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-file-pdf text-trueGray-400\"></i>\r\n<span>Name of Attachment</span></button>\r\n"
        + "<button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-globe text-trueGray-400\"></i>\r\n<span>Name of another Attachment</span></button></div>";

    /// <summary>
    /// Markup wraps each of these strings in a RenderFragment, and RenderItemRow hands that same
    /// fragment to every column of its row.
    /// </summary>
    private const string ApplicationsMarkup =
        "<div class=\"space-y-1\"><button class=\"text-sky-500 rounded p-2 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\"><span class=\"font-medium text-sm\">Automate risk calculation</span>\r\n<i class=\"fas fa-fw fa-play\"></i></button>\r\n"
        + "<button class=\"text-sky-500 rounded p-2 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\"><span class=\"font-medium text-sm\">Evvitor Action Center</span>\r\n<i class=\"fas fa-fw fa-user-robot\"></i></button></div>";

    private const string RequirementsMarkup =
        "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\"><button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Automate invoice</span>\r\n<i class=\"fas fa-fw fa-link\"></i></button>\r\n"
        + "<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Optimize bookings</span>\r\n<i class=\"fas fa-fw fa-link\"></i></button>\r\n"
        + "<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Establish new controls</span>\r\n<i class=\"fas fa-fw fa-link\"></i></button></div>";

    private const string RisksMarkup =
        "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\"><button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Production delay</span>\r\n<i class=\"fas fa-fw fa-link\"></i></button>\r\n"
        + "<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Late delivery goods</span>\r\n<i class=\"fas fa-fw fa-link\"></i></button></div>";

    private const string ControlsMarkup =
        "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\"><button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Messung</span></button>\r\n"
        + "<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Überwachung</span></button></div>";

    private const string OpportunitiesMarkup =
        "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\"><button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Kundenzufriedenheit</span></button>\r\n"
        + "<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Einsparungen</span></button></div>";

    private const string StandardsMarkup =
        "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\"><button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Standard Nr. 01</span>\r\n<i class=\"fas fa-fw fa-file-pdf\"></i></button>\r\n"
        + "<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>Standard Nr. 02</span>\r\n<i class=\"fas fa-fw fa-file-pdf\"></i></button></div>";

    /// <summary>
    /// The framework sets these injected services before the first render; the null-forgiving
    /// initialiser only silences the nullable warning.
    /// </summary>
    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// The number of entries here sets the column count of the intro, KPI and item rows. The
    /// header, organisation and activity rows are written out as six explicit calls each, so
    /// adding, removing or reordering an entry here also means changing those calls in the same
    /// order.
    /// </summary>
    private List<(string Title, string Intro, string Img, string KpiImg, string KpiLabel)> Items { get; set; } = new()
    {
        ("Vertragseingänge", "Im Vertragseingang werden die akquirierten Verträge durch die unterschiedlichen Eingangskanäle verarbeitet und automatisiert in der Digital Sales Plattform angelegt.", "https://assets.example/shared/Vertragseingaenge.jpg", "https://assets.example/shared/kpi/Vertragseingang.jpg", "Analyse Eingangskanäle"),
        ("Lieferantenwechsel", "Im Lieferantenwechsel werden Kunderverträge in die Umsetzung gebracht durch Marktkommunikation mit den beteiligten Markpartnern wie Vorlieferanten und Verteilnetzbetreibern.", "https://assets.example/shared/Lieferantenwechsel.jpg", "https://assets.example/shared/kpi/Lieferantenwechsel.jpg", "Durchlaufzeiten nach Prozessen"),
        ("Output Management", "Im Output Management werden jegliche Art von Kundenmitteilungen in Form von Post und Email an die Kunden versendet mit Augenmerk auf der vollständigen und chronologisch korrekten Bearbeitung aller Kunden.", "https://assets.example/shared/OutputManagement.jpg", "https://assets.example/shared/kpi/OutputManagement.jpg", "Splunk-Monitoring"),
        ("Widerruf", "Eingegangene Widerrufe werden auf ihre Berechtigung geprüft und ggf. abgelehnt. Bei akzeptierten Widerrufen wird der Vertrag storniert und unter Umständen die Belieferung gestoppt.", "https://assets.example/shared/Widerruf.jpg", "https://assets.example/shared/kpi/Widerrufe.jpg", "Analyse Widerruf"),
        ("Ersatz- oder Grundversorgung", "Im Rahmen der Ersatz- oder Grundversorgung wird die Energieversorgung jedes Haushalts durch den Grundversorger im Bilanzkreis sichergestellt.", "https://assets.example/shared/Ersatzversorgung.jpg", "https://assets.example/shared/kpi/Ersatzversorgung.jpg", "Analyse EoG"),
        ("Leeranlagenrecherche", "Die Leeranlagenrecherche dient der Identifikation von Geschäftspartnern bei Marktlokationen mit fehlendem Geschäftspartner.", "https://assets.example/shared/Leeranlagen.jpg", "https://assets.example/shared/kpi/Leeranlagenrecherche.jpg", "Dienstleisteranalyse"),
    };

    /// <summary>
    /// Color is not a CSS class itself: BuildRenderTree adds a "bg-" prefix and a "-600" suffix to
    /// it, so each value must be a colour name that fits that pattern.
    /// </summary>
    List<(string Title, string Value, string SubTitle, string Color)> Dashboards { get; set; } = new() {
    ("Bruttoakquise", "3.500", "TLV: 3.000", "green"),
    ("TTC14-Quote", "83 %", "TLV: 80%", "green"),
    ("Go-Live-Quote", "79 %", "TLV: 76%", "green"),
    ("Umgesetzte Neuverträge", "2.700", "TLV: 2.500", "green"),
    ("Durchlaufzeit", "Ø 12,5 Tage", "TLV: 10 Tage", "red"),
    ("Aktivquote EoG", "70 %", "TLV: 65 %", "green")
};

    /// <summary>
    /// Decides whether the dashboard tile strip is rendered; only the title bar button flips it.
    /// </summary>
    bool IsDashboardOpen { get; set; } = false;

    /// <summary>
    /// Decides whether DetailComponent is rendered at the end of the tree; ToggleDetail is the only
    /// place that changes it.
    /// </summary>
    bool IsDetailVisible { get; set; } = false;

    /// <summary>
    /// Both the journey headers and the detail panel's close callback call this method, so any
    /// header's details action opens the panel and closing the panel hides it again. Because the
    /// callbacks are created with this component as their receiver, the component re-renders after
    /// each toggle.
    /// </summary>
    void ToggleDetail()
    {
        IsDetailVisible = !IsDetailVisible;
    }

    /// <summary>
    /// The frames are written directly, so every element opened here must be closed in matching
    /// order. The sequence numbers are literals tied to source positions; the diff uses them to
    /// pair old frames with new ones, so they must not be computed at run time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title bar uses a higher z-index than the journey header row, which is sticky as
        // well, so it stays on top when the grid scrolls.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sticky top-0 z-[4] bg-trueGray-200 flex items-center justify-between text-trueGray-600 mb-1 w-full rounded font-semibold text-sm");
        builder.AddMarkupContent(2, "<div></div>\r\n<span class=\"py-2 px-4\">Management Summary I Join</span>\r\n");
        builder.OpenElement(3, "button");
        // The lambda flips IsDashboardOpen. Because the callback's receiver is this component, the
        // tile strip appears or disappears on the next render without an explicit StateHasChanged
        // call.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsDashboardOpen = !IsDashboardOpen; }));
        builder.AddAttribute(5, "class", "bg-blue-600 hover:bg-blue-700 transition-all duration-300 font-medium inline-flex items-center gap-1 text-white px-4 py-2 rounded-r");
        builder.AddMarkupContent(6, "<span>Dashboard</span> \r\n<i class=\"fas fa-chevron-down\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        // This wrapper holds everything below the title bar, including the dashboard strip, and
        // scrolls when the columns are wider than the viewport.
        builder.AddAttribute(8, "class", "overflow-auto w-full");

        // When the flag is false the whole strip is left out of the tree rather than hidden with
        // CSS, so its tiles are rebuilt every time it is opened.
        if (IsDashboardOpen)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex gap-x-1 mb-2.5");
            // Every tile reuses sequence numbers 11 to 27. Siblings that share a sequence number
            // are matched by position, which works here because Dashboards never changes while the
            // component exists.
            foreach (var dashboard in Dashboards)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "relative p-4 flex flex-col justify-between text-center gap-4 bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px]");
                builder.OpenElement(13, "p");
                builder.AddAttribute(14, "class", "text-sm font-medium text-trueGray-500");
                builder.AddContent(15, dashboard.Title);
                builder.CloseElement();
                builder.OpenElement(16, "p");
                builder.AddAttribute(17, "class", "text-2xl font-bold text-trueGray-800");
                builder.AddContent(18, dashboard.Value);
                builder.CloseElement();
                builder.OpenElement(19, "p");
                builder.AddAttribute(20, "class", "text-sm font-medium text-trueGray-500");
                builder.AddContent(21, dashboard.SubTitle);
                builder.CloseElement();
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "absolute top-4 right-4 flex h-2.5 w-2.5");
                builder.OpenElement(24, "span");
                // The class is built from the tuple's Color, so for example "green" gives
                // "bg-green-600" and "red" gives "bg-red-600". The pinging dot and the solid dot
                // below it use the same colour.
                builder.AddAttribute(25, "class", "animate-ping absolute inline-flex h-full w-full rounded-full bg-" + dashboard.Color + "-600 opacity-75");
                builder.CloseElement();
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", "relative inline-flex rounded-full h-2.5 w-2.5 bg-" + dashboard.Color + "-600");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        // Main column that stacks all of the grid rows; its bottom padding leaves room below the
        // last row.
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "flex flex-col gap-2.5 pb-20");

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "flex gap-x-1 items-start sticky top-[0px] z-[3]");
        // Each call gets its own region sequence number, 34 to 39, because the helper numbers its
        // frames from zero inside that region. The order must follow Items so that each header
        // sits over its matching column.
        RenderJourneyHeader(builder, 34, "Vertragseingänge", "3500 Cases", "green");
        RenderJourneyHeader(builder, 35, "Lieferantenwechsel", "2700 Cases", "red", HeaderKpiText);
        RenderJourneyHeader(builder, 36, "Output Management", "7978 Cases", "green");
        RenderJourneyHeader(builder, 37, "Widerruf", "127 Cases", "yellow");
        RenderJourneyHeader(builder, 38, "Ersatz- oder Grundversorgung", "789 Cases", "green");
        RenderJourneyHeader(builder, 39, "Leeranlagenrecherche", "5200 Cases", "green");
        builder.CloseElement();

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex gap-x-1");
        // One IntroComponent per entry. Only Intro and Img are passed, so the intro row follows
        // the order and count of Items.
        foreach (var item in Items)
        {
            builder.OpenComponent<IntroComponent>(42);
            builder.AddComponentParameter(43, "Text", item.Intro);
            builder.AddComponentParameter(44, "ImageSrc", item.Img);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "flex gap-x-1 relative items-start");
        // The third argument picks which of the three organisation rows is filled: 0 fills the top
        // row, 2 fills the bottom one, and the other rows get the empty line markup.
        RenderOrganisationCard(builder, 47, 0, "Telesales", "Anna Beispiel");
        RenderOrganisationCard(builder, 48, 1, "Supply Logistics", "Max Mustermann");
        RenderOrganisationCard(builder, 49, 1, "Corresp. Mgmt", "Erika Muster");
        RenderOrganisationCard(builder, 50, 2, "Telesales", "Anna Beispiel");
        RenderOrganisationCard(builder, 51, 0, "EoG", "Jana Probe");
        RenderOrganisationCard(builder, 52, 1, "LAR", "Jana Probe");
        builder.CloseElement();

        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "flex gap-x-1");
        // The second argument is the card's Count text and is passed separately; it is not
        // computed from the number of tasks that follow. Tasks with Important set to true also get
        // the extra KPI block.
        RenderActivitiesCard(builder, 55, "4",
            ("Regionalvertrieb", "251 Cases", "green", false),
            ("Telesales", "1025 Cases", "green", false),
            ("Webshop.example", "789 Cases", "green", false),
            ("Wechselportale", "922 Cases", "green", false));
        RenderActivitiesCard(builder, 56, "5",
            ("Bei Vorlieferant kündigen", "3225 Cases", "green", false),
            ("Anmeldung bei Verteilnetzbetreiber", "2991 Cases", "green", false),
            ("Clearing durchführen", "5800 Cases", "red", true),
            ("Begrüßungsschreiben", "2644 Cases", "green", false),
            ("Ablehnungsschreiben", "278 Cases", "green", false));
        RenderActivitiesCard(builder, 57, "2",
            ("Versendete Schreiben", "7978 Cases", "green", false),
            ("Zu versendende Schreiben", "678 Cases", "green", false));
        RenderActivitiesCard(builder, 58, "4",
            ("Posteingangsverarbeitung", "12678 Cases", "yellow", false),
            ("Widerruf identifizieren", "244 Cases", "yellow", false),
            ("Widerruf bestätigen", "127 Cases", "yellow", false),
            ("Widerruf ablehnen", "164 Cases", "green", false));
        RenderActivitiesCard(builder, 59, "5",
            ("Prüfung EoG Anmeldedaten", "959 Cases", "green", false),
            ("Leeranlagenrecherche", "5200 Cases", "green", false),
            ("Clearing durchführen", "5800 Cases", "red", true),
            ("Ablehnung an VNB versenden", "164 Cases", "green", false),
            ("Begrüßungsschreiben", "2644 Cases", "green", false));
        RenderActivitiesCard(builder, 60, "6",
            ("Innendienstrecherche", "1559 Cases", "green", false),
            ("Außendienstrecherche", "959 Cases", "green", false),
            ("Prüfung auf Nacharbeit", "213 Cases", "green", false),
            ("In Parkliste aufnehmen", "210 Cases", "green", false),
            ("Prüfung erneute Recherche", "164 Cases", "green", false));
        builder.CloseElement();

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "flex gap-x-1 items-start");
        // The foreach variable is a new variable on each pass, so each Content lambda keeps its
        // own item. When GridCardComponent renders the fragment later, each column still shows its
        // own KpiImg and KpiLabel.
        foreach (var item in Items)
        {
            builder.OpenComponent<GridCardComponent>(63);
            builder.AddComponentParameter(64, "Title", "KPI");
            builder.AddComponentParameter(65, "Icon", "gauge-simple-high");
            builder.AddComponentParameter(66, "IconColor", "amber-700");
            builder.AddComponentParameter(67, "Count", "5");
            builder.AddComponentParameter(68, "IsOpen", true);
            // The fragment has its own builder, so its sequence numbers start again from zero and
            // cannot clash with the outer ones.
            builder.AddComponentParameter(69, "Content", (RenderFragment)(kpi =>
            {
                kpi.OpenElement(0, "div");
                kpi.AddAttribute(1, "class", "space-y-1");
                kpi.OpenElement(2, "div");
                kpi.AddAttribute(3, "class", "rounded bg-trueGray-100 overflow-hidden");
                kpi.OpenElement(4, "div");
                kpi.AddAttribute(5, "class", "relative");
                kpi.OpenElement(6, "img");
                kpi.AddAttribute(7, "src", item.KpiImg);
                kpi.AddAttribute(8, "class", "object-cover w-full h-full");
                kpi.CloseElement();
                kpi.CloseElement();
                kpi.OpenElement(9, "button");
                kpi.AddAttribute(10, "class", "flex w-full items-center justify-between p-2 bg-trueGray-200 text-trueGray-600 text-sm");
                kpi.OpenElement(11, "span");
                kpi.AddAttribute(12, "class", "font-medium");
                kpi.AddContent(13, item.KpiLabel);
                kpi.CloseElement();
                kpi.AddMarkupContent(14, "\r\n<i class=\"fas fa-fw fa-link\"></i>");
                kpi.CloseElement();
                kpi.CloseElement();
                kpi.CloseElement();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();

        // Only the Applications row passes IsOpen as true. The others pass null, so RenderItemRow
        // leaves the parameter unset and GridCardComponent's own default applies.
        RenderItemRow(builder, 70, "Applications", "box", "sky-500", "4", true, Markup(ApplicationsMarkup));
        // RenderDocuments is a method group converted to a RenderFragment, so the document groups
        // are built when each card renders its content, not at this point.
        RenderItemRow(builder, 71, "Dokumente", "file", "trueGray-500", "4", null, RenderDocuments);
        RenderItemRow(builder, 72, "Anforderungen", "lightbulb", "violet-800", "4", null, Markup(RequirementsMarkup));
        RenderItemRow(builder, 73, "Risiken", "triangle-exclamation", "red-600", "3", null, Markup(RisksMarkup));
        RenderItemRow(builder, 74, "Kontrollen", "file", "trueGray-700", "7", null, Markup(ControlsMarkup));
        RenderItemRow(builder, 75, "Chancen", "arrow-trend-up", "cyan-500", "2", null, Markup(OpportunitiesMarkup));
        RenderItemRow(builder, 76, "Normen", "check", "stone-400", "2", null, Markup(StandardsMarkup));

        // Closes the main column opened at sequence 30 and then the scroll wrapper opened at
        // sequence 7. The detail panel below therefore sits outside the scrolling area.
        builder.CloseElement();
        builder.CloseElement();

        // DetailComponent is created only while the flag is set, so its state is discarded each
        // time it is closed. Its OnClose callback calls the same toggle that opened it.
        if (IsDetailVisible)
        {
            builder.OpenComponent<DetailComponent>(80);
            builder.AddComponentParameter(81, "OnClose", EventCallback.Factory.Create(this, ToggleDetail));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Renders one journey header inside a region numbered by the caller. Every header gets the
    /// same icon and an OnDetailsClick callback that calls ToggleDetail, so the detail panel does
    /// not depend on which column was clicked.
    /// </summary>
    private void RenderJourneyHeader(RenderTreeBuilder builder, int sequence, string title, string kpiLabel, string kpiColor, string? kpiText = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<JourneyHeaderComponent>(0);
        builder.AddComponentParameter(1, "OnDetailsClick", EventCallback.Factory.Create(this, ToggleDetail));
        builder.AddComponentParameter(2, "Title", title);
        builder.AddComponentParameter(3, "KpiLabel", kpiLabel);
        builder.AddComponentParameter(4, "KpiColor", kpiColor);
        builder.AddComponentParameter(5, "Icon", "subprocess-plus");
        builder.AddComponentParameter(6, "IconColor", "blue-600");
        // A null kpiText omits KpiContent completely rather than passing an empty fragment, which
        // leaves the header component's default in place.
        if (kpiText != null)
        {
            builder.AddComponentParameter(7, "KpiContent", (RenderFragment)(kpi => kpi.AddContent(0, kpiText)));
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds the rows' markup first and then passes it as one fixed fragment. Count is always "4"
    /// and Padding is always false, whatever the arguments are.
    /// </summary>
    private static void RenderOrganisationCard(RenderTreeBuilder builder, int sequence, int activeRow, string unit, string person)
    {
        var markup = BuildOrganisationRows(activeRow, unit, person);

        builder.OpenRegion(sequence);
        builder.OpenComponent<GridCardComponent>(0);
        builder.AddComponentParameter(1, "Title", "Organisations");
        builder.AddComponentParameter(2, "Icon", "users");
        builder.AddComponentParameter(3, "IconColor", "yellow-500");
        builder.AddComponentParameter(4, "Count", "4");
        builder.AddComponentParameter(5, "IsOpen", true);
        builder.AddComponentParameter(6, "Padding", false);
        builder.AddComponentParameter(7, "Content", Markup(markup));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Always produces exactly three rows. Only the index equal to activeRow gets the filled markup
    /// with the unit and the parenthesised second name; an activeRow outside 0 to 2 matches no
    /// index, so all three rows come out empty.
    /// </summary>
    private static string BuildOrganisationRows(int activeRow, string unit, string person)
    {
        var rows = new string[3];
        for (var i = 0; i < rows.Length; i++)
        {
            rows[i] = i == activeRow
                ? "<div class=\"relative flex items-center justify-center h-6 gap-2\"><div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>\r\n"
                  + "<div class=\"relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center\"><span>A</span></div>\r\n"
                  + "<div class=\"relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1\"><span>" + unit + "</span> <small>(" + person + ")</small></div></div>"
                : EmptyOrganisationRowMarkup;
        }

        // For example, activeRow 1 gives an empty row, then the filled row, then another empty
        // row, joined by CRLF inside a spaced container.
        return "<div class=\"space-y-2\">" + string.Join("\r\n", rows) + "</div>";
    }

    /// <summary>
    /// The tasks array comes from params, so callers list tuples inline, and every card gets the
    /// same fixed filter area above its task list. The fragment closes over tasks, so the list is
    /// enumerated again each time the card renders its content.
    /// </summary>
    private static void RenderActivitiesCard(RenderTreeBuilder builder, int sequence, string count, params (string Title, string KpiLabel, string LiveColor, bool Important)[] tasks)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridCardComponent>(0);
        builder.AddComponentParameter(1, "Title", "Activities");
        builder.AddComponentParameter(2, "Icon", "evvitor-task");
        builder.AddComponentParameter(3, "IconLib", "kit");
        builder.AddComponentParameter(4, "IconColor", "blue-500");
        builder.AddComponentParameter(5, "Count", count);
        builder.AddComponentParameter(6, "IsOpen", true);
        builder.AddComponentParameter(7, "Content", (RenderFragment)(card =>
        {
            card.OpenElement(0, "div");
            card.AddAttribute(1, "class", "relative");
            card.OpenElement(2, "div");
            card.AddAttribute(3, "class", "absolute left-1 top-1/2 -translate-y-1/2 z-[2]");
            // Opens a Dropdown anchored at the bottom start of its toggle, with the fixed toggle
            // and menu markup as its content. It is absolutely positioned over the left side of
            // the filter input that follows.
            card.OpenComponent<Evvitor.Base.Components.Dropdown>(4);
            card.AddComponentParameter(5, "Placement", TooltipPlacement.BottomStart);
            card.AddComponentParameter(6, "Toggle", Markup(FilterToggleMarkup));
            card.AddComponentParameter(7, "Content", Markup(FilterMenuMarkup));
            card.CloseComponent();
            card.CloseElement();
            card.AddMarkupContent(8, FilterInputMarkup);
            card.CloseElement();

            card.OpenElement(9, "div");
            card.AddAttribute(10, "class", "my-2 space-y-2");
            // Each task sits in its own region at sequence 11, so the frames RenderTask numbers
            // from zero stay separate from this fragment's numbers. An empty tasks array leaves
            // the list container empty.
            foreach (var task in tasks)
            {
                card.OpenRegion(11);
                RenderTask(card, task);
                card.CloseRegion();
            }
            card.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Kpi and Live are always true. LiveColor and KpiLabel come directly from the tuple.
    /// </summary>
    private static void RenderTask(RenderTreeBuilder builder, (string Title, string KpiLabel, string LiveColor, bool Important) task)
    {
        builder.OpenComponent<TaskComponent>(0);
        builder.AddComponentParameter(1, "Title", task.Title);
        builder.AddComponentParameter(2, "Kpi", true);
        builder.AddComponentParameter(3, "KpiLabel", task.KpiLabel);
        // When Important is false, both KpiImportant and KpiContent are left unset instead of
        // being passed as false or null. This is the only link between the flag and
        // ImportantKpiMarkup.
        if (task.Important)
        {
            builder.AddComponentParameter(4, "KpiImportant", true);
        }
        builder.AddComponentParameter(5, "Live", true);
        builder.AddComponentParameter(6, "LiveColor", task.LiveColor);
        if (task.Important)
        {
            builder.AddComponentParameter(7, "KpiContent", Markup(ImportantKpiMarkup));
        }
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one full row with one GridCardComponent per entry in Items. The loop variable is
    /// ignored: every column gets the same title, icon, colour, count and content, so the row's
    /// width follows Items.
    /// </summary>
    private void RenderItemRow(RenderTreeBuilder builder, int sequence, string title, string icon, string iconColor, string count, bool? isOpen, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex gap-x-1 items-start");
        foreach (var _ in Items)
        {
            builder.OpenComponent<GridCardComponent>(2);
            builder.AddComponentParameter(3, "Title", title);
            builder.AddComponentParameter(4, "Icon", icon);
            builder.AddComponentParameter(5, "IconColor", iconColor);
            builder.AddComponentParameter(6, "Count", count);
            // A null isOpen leaves the IsOpen parameter unset so that the card's own default
            // applies; a value, true or false, is passed on as given.
            if (isOpen.HasValue)
            {
                builder.AddComponentParameter(7, "IsOpen", isOpen.Value);
            }
            // The same RenderFragment instance is used for every column, so all cards in the row
            // render identical content.
            builder.AddComponentParameter(8, "Content", content);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Matches the RenderFragment signature so that it can be passed straight to RenderItemRow. It
    /// renders two fixed document groups with different tag colours and titles.
    /// </summary>
    private static void RenderDocuments(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "space-y-1");
        RenderDocumentGroup(builder, 2, "Standard Nr. 01", "yellow", "Template");
        RenderDocumentGroup(builder, 3, "Guideline", "trueGray", "Guideline");
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one group in its own region: a title line with a Tag component, then the shared
    /// attachments markup. Name is placed into a markup string rather than added as text content.
    /// </summary>
    private static void RenderDocumentGroup(RenderTreeBuilder builder, int sequence, string name, string tagColor, string tagTitle)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rounded ring-1 ring-inset ring-trueGray-200 outline-none overflow-hidden");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-center justify-between mb-1 pt-2 px-2");
        builder.AddMarkupContent(4, "<span class=\"font-medium text-sm\">" + name + "</span>\r\n");
        builder.OpenComponent<Evvitor.Base.Components.Tag>(5);
        builder.AddComponentParameter(6, "Color", tagColor);
        builder.AddComponentParameter(7, "Title", tagTitle);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(8, AttachmentsMarkup);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Turns a fixed HTML string into a RenderFragment that adds it as raw markup at sequence 0.
    /// The string is rendered as HTML, not escaped as text.
    /// </summary>
    private static RenderFragment Markup(string markup) => fragment => fragment.AddMarkupContent(0, markup);
}
