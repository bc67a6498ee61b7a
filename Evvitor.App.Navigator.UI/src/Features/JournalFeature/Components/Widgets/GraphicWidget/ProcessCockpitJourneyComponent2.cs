/*
 * Renders a scrollable process-journey overview: a header bar with a dashboard toggle, an optional
 * row of KPI tiles, a row of journey headers, a row of intro panels, a row of organisation cards,
 * and a button that opens a fullscreen view. All output is built by hand in BuildRenderTree from
 * the two fixed lists and literal arguments. The three static helpers each open their own region,
 * so their sequence numbers start at zero without clashing with the caller's. The only state that
 * changes is IsDashboardOpen, which ToggleDashboard flips and which decides whether the KPI tiles
 * are emitted on the next render.
 */
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.CockpitJourney2Feature.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;


namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget
{
    [Authorize]
    public class ProcessCockpitJourneyComponent2 : ComponentBase
    {
        /// <summary>
        /// Source for the intro row. Only Text and ImageSrc of each entry are passed on, one
        /// IntroComponent per entry, in list order.
        /// </summary>
        private List<(string Title, string Text, string ImageSrc, string KpiImageSrc, string LinkText)> Items { get; set; } = new()
        {
            ("Vertragseingänge", 
                "Im Vertragseingang werden die akquirierten Verträge durch die unterschiedlichen Eingangskanäle verarbeitet und automatisiert in der Digital Sales Plattform angelegt.", 
                "https://assets.example/shared/Vertragseingaenge.jpg",
                "https://assets.example/shared/kpi/Vertragseingang.jpg", 
                "Analyse Eingangskanäle"),
            ("Lieferantenwechsel", 
                "Im Lieferantenwechsel werden Kunderverträge in die Umsetzung gebracht durch Marktkommunikation mit den beteiligten Markpartnern wie Vorlieferanten und Verteilnetzbetreibern.", 
                "https://assets.example/shared/Lieferantenwechsel.jpg",
                "https://assets.example/shared/kpi/Lieferantenwechsel.jpg", 
                "Durchlaufzeiten nach Prozessen"),
            ("Output Management", 
                "Im Output Management werden jegliche Art von Kundenmitteilungen in Form von Post und Email an die Kunden versendet mit Augenmerk auf der vollständigen und chronologisch korrekten Bearbeitung aller Kunden.", 
                "https://assets.example/shared/OutputManagement.jpg",
                "https://assets.example/shared/kpi/OutputManagement.jpg", 
                "Splunk-Monitoring"),
            ("Widerruf", 
                "Eingegangene Widerrufe werden auf ihre Berechtigung geprüft und ggf. abgelehnt. Bei akzeptierten Widerrufen wird der Vertrag storniert und unter Umständen die Belieferung gestoppt.", 
                "https://assets.example/shared/Widerruf.jpg",
                "https://assets.example/shared/kpi/Widerrufe.jpg", 
                "Analyse Widerruf"),
            ("Ersatz- oder Grundversorgung", 
                "Im Rahmen der Ersatz- oder Grundversorgung wird die Energieversorgung jedes Haushalts durch den Grundversorger im Bilanzkreis sichergestellt.", 
                "https://assets.example/shared/Ersatzversorgung.jpg",
                "https://assets.example/shared/kpi/Ersatzversorgung.jpg", 
                "Analyse EoG"),
            ("Leeranlagenrecherche", 
                "Die Leeranlagenrecherche dient der Identifikation von Geschäftspartnern bei Marktlokationen mit fehlendem Geschäftspartner.", 
                "https://assets.example/shared/Leeranlagen.jpg",
                "https://assets.example/shared/kpi/Leeranlagenrecherche.jpg", 
                "Dienstleisteranalyse")
        };

        /// <summary>
        /// Source for the KPI tiles. KpiColor is spliced into class names by RenderDashboardTile,
        /// so it must be a colour name that has a "-600" shade, such as "green" becoming
        /// "bg-green-600".
        /// </summary>
        private List<(string Title, string Kpi, string Extra, string KpiColor)> Dashboards { get; set; } = new()
        {
            ("Bruttoakquise", "3.500", "TLV: 3.000", "green"),
            ("TTC14-Quote", "83 %", "TLV: 80%", "green"),
            ("Go-Live-Quote", "79 %", "TLV: 76%", "green"),
            ("Umgesetzte Neuverträge", "2.700", "TLV: 2.500", "green"),
            ("Durchlaufzeit", "Ø 12,5 Tage", "TLV: 10 Tage", "red"),
            ("Aktivquote EoG", "70 %", "TLV: 65 %", "green"),
        };
        
        [Inject] 
        private IDateService DateService { get; set; } = null!;
        [Inject] 
        private INavigationService NavigationService { get; set; } = null!;
        [Inject] 
        private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject] 
        private IDispatcher Dispatcher { get; set; } = null!;

        /// <summary>
        /// Required and init-only, so it is fixed once set and is passed to NavigateToCockpit2 by
        /// the fullscreen button.
        /// </summary>
        [Parameter]
        public required Guid ElementId { get; init; }
        
        /// <summary>
        /// Set by the parent but also flipped locally by ToggleDashboard; a later parent re-render
        /// that supplies this parameter replaces the toggled value.
        /// </summary>
        [Parameter]
        public bool IsDashboardOpen { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Element nesting: the container holds the padded wrapper, which holds the header bar
            // and the scroll area. The fullscreen button row sits in the container after the
            // wrapper is closed.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "pt-12 pb-2 flex flex-col items-start");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "bg-trueGray-200 flex items-center justify-between text-trueGray-600 mb-1 w-full rounded font-semibold text-sm");
            builder.AddMarkupContent(6, "<div></div>");
            builder.AddMarkupContent(7, "<span class=\"py-2 px-4\">Financial Management</span>");
            builder.OpenElement(8, "button");
            // Creating the callback with this as receiver makes the component re-render after
            // ToggleDashboard runs, which is what shows or hides the tiles.
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDashboard));
            builder.AddAttribute(10, "class", "bg-blue-600 hover:bg-blue-700 transition-all duration-300 font-medium inline-flex items-center gap-1 text-white px-4 py-2 rounded-r");
            builder.AddMarkupContent(11, "<span>Dashboard</span> <i class=\"fas fa-chevron-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "w-full overflow-x-auto scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");
            // Mandatory horizontal snap on the scroll container makes scrolling come to rest on
            // its children's snap points.
            builder.AddAttribute(14, "style", "scroll-snap-type: x mandatory;");

            // When closed, sequences 15 to 17 are skipped entirely. The renderer diffs by sequence
            // number, so the rows that follow keep their identities whether or not the tiles are
            // present.
            if (IsDashboardOpen)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "flex gap-x-1 mb-2.5");
                // Every tile uses sequence 17. Repeated sequences in a loop are matched by
                // position, and each tile's own markup lives inside the region RenderDashboardTile
                // opens.
                foreach (var dashboard in Dashboards)
                {
                    RenderDashboardTile(builder, 17, dashboard);
                }
                builder.CloseElement();
            }

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "flex flex-col gap-2.5 pb-4");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "flex gap-x-1 items-start z-[3]");
            // Six headers, each given its own sequence from 22 to 27 so that each call site stays
            // distinct when the tree is diffed.
            RenderJourneyHeader(builder, 22, "Vertragseingänge", "3500 Cases", "green");
            // Only this header passes the optional text, so only it receives a KpiContent
            // fragment.
            RenderJourneyHeader(builder, 23, "Lieferantenwechsel", "2700 Cases", "red",
                "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam era");
            RenderJourneyHeader(builder, 24, "Output Management", "7978 Cases", "green");
            RenderJourneyHeader(builder, 25, "Widerruf", "127 Cases", "yellow");
            RenderJourneyHeader(builder, 26, "Ersatz- oder Grundversorgung", "789 Cases", "green");
            RenderJourneyHeader(builder, 27, "Leeranlagenrecherche", "5200 Cases", "green");
            builder.CloseElement();

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "flex gap-x-1");
            // One intro panel per Items entry, all at sequence 30. Adding or removing entries
            // changes the panel count with no other edits.
            foreach (var item in Items)
            {
                builder.OpenComponent<IntroComponent>(30);
                builder.AddComponentParameter(31, "Text", item.Text);
                builder.AddComponentParameter(32, "ImageSrc", item.ImageSrc);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "flex gap-x-1 relative items-start");
            // The third argument picks which of the three rows in the card carries the badge. For
            // example, 0 marks the top row and 2 marks the bottom row.
            RenderOrganisationCard(builder, 35, 0, "Vertrieb", "(xxx)");
            RenderOrganisationCard(builder, 36, 1, "Supply Logistics", "(Jonas Weber)");
            RenderOrganisationCard(builder, 37, 1, "Corresp. Mgmt", "(Lena Hoffmann)");
            RenderOrganisationCard(builder, 38, 2, "???", "");
            RenderOrganisationCard(builder, 39, 0, "EoG", "(Sabine Krüger)");
            RenderOrganisationCard(builder, 40, 1, "LAR", "(Sabine Krüger)");
            builder.CloseElement();

            // These three closes end, in order, the flex-col stack opened at 18, the scroll area
            // opened at 12 and the wrapper opened at 2. An extra or missing close here would
            // re-parent the button row below.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "flex justify-center w-full mt-4");
            builder.OpenElement(43, "button");
            builder.AddAttribute(44, "class", "btn btn--dark space-x-2 rounded-full");
            // The lambda reads ElementId when clicked, not when rendered.
            builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToCockpit2(ElementId, "")));
            builder.AddMarkupContent(46, "<i class=\"fas fa-up-right-and-down-left-from-center\"></i> ");
            builder.OpenElement(47, "span");
            // The localizer result's Value is the resolved string. When the key has no resource
            // entry, the localizer returns the key name itself.
            builder.AddContent(48, Localizer["Journal_Graphic_Fullscreen"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Only mutates state. The re-render comes from the EventCallback wiring, not from this
        /// method.
        /// </summary>
        private void ToggleDashboard()
        {
            IsDashboardOpen = !IsDashboardOpen;
        }

        /// <summary>
        /// Emits one white tile with title, KPI and extra line, plus a two-layer dot in the corner.
        /// The outer dot pings and the inner one stays solid, both coloured from KpiColor.
        /// </summary>
        private static void RenderDashboardTile(RenderTreeBuilder builder, int sequence, (string Title, string Kpi, string Extra, string KpiColor) dashboard)
        {
            // The region gives the helper a fresh sequence space, so its 0 to 16 do not collide
            // with the caller's 0 to 48, even though the helper runs in a loop.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "relative p-4 flex flex-col justify-between text-center gap-4 bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px]");

            builder.OpenElement(2, "p");
            builder.AddAttribute(3, "class", "text-sm font-medium text-trueGray-500");
            builder.AddContent(4, dashboard.Title);
            builder.CloseElement();

            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "text-2xl font-bold text-trueGray-800");
            builder.AddContent(7, dashboard.Kpi);
            builder.CloseElement();

            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "text-sm font-medium text-trueGray-500");
            builder.AddContent(10, dashboard.Extra);
            builder.CloseElement();

            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "absolute top-4 right-4 flex h-2.5 w-2.5");
            builder.OpenElement(13, "span");
            // With KpiColor "red" this produces "bg-red-600", so the "Durchlaufzeit" tile pulses
            // red while the others are green.
            builder.AddAttribute(14, "class", "animate-ping absolute inline-flex h-full w-full rounded-full bg-" + dashboard.KpiColor + "-600 opacity-75");
            builder.CloseElement();
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "relative inline-flex rounded-full h-2.5 w-2.5 bg-" + dashboard.KpiColor + "-600");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a JourneyHeaderComponent with a fixed icon and icon colour, passing through the
        /// title, the KPI label and the KPI colour.
        /// </summary>
        private static void RenderJourneyHeader(RenderTreeBuilder builder, int sequence, string title, string kpiLabel, string kpiColor, string? kpiText = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<JourneyHeaderComponent>(0);
            builder.AddComponentParameter(1, "Title", title);
            builder.AddComponentParameter(2, "KpiLabel", kpiLabel);
            builder.AddComponentParameter(3, "KpiColor", kpiColor);
            builder.AddComponentParameter(4, "Icon", "subprocess-plus");
            builder.AddComponentParameter(5, "IconColor", "blue-600");
            // When kpiText is null, KpiContent is not set at all, so the child sees its own
            // default rather than an empty fragment. The text is added as content, not markup, so
            // it is HTML-encoded.
            if (kpiText != null)
            {
                builder.AddComponentParameter(6, "KpiContent", (RenderFragment)(content => content.AddContent(0, kpiText)));
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds the row markup first, outside the region, and then hands it to a
        /// GridCardComponent as a fragment that writes it as raw markup.
        /// </summary>
        private static void RenderOrganisationCard(RenderTreeBuilder builder, int sequence, int taggedRow, string unit, string owner)
        {
            var rows = BuildOrganisationRows(taggedRow, unit, owner);

            builder.OpenRegion(sequence);
            builder.OpenComponent<GridCardComponent>(0);
            builder.AddComponentParameter(1, "Title", "Organisations");
            builder.AddComponentParameter(2, "Icon", "users");
            builder.AddComponentParameter(3, "IconColor", "yellow-500");
            // Count, IsOpen and Padding are the same for every card; only the rows differ between
            // calls.
            builder.AddComponentParameter(4, "Count", "4");
            builder.AddComponentParameter(5, "IsOpen", true);
            builder.AddComponentParameter(6, "Padding", false);
            // The fragment captures the prebuilt string, so the string is built once per parent
            // render, not each time the child renders its content.
            builder.AddComponentParameter(7, "Content", (RenderFragment)(content => content.AddMarkupContent(0, rows)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a space-y-2 wrapper with exactly three rows. Each row draws a thin horizontal
        /// line, and the row whose index equals taggedRow also gets an "A" chip and a yellow badge
        /// with unit and owner. For example, taggedRow 1 gives line, badged line, line. A taggedRow
        /// outside 0 to 2 gives three plain lines.
        /// </summary>
        private static string BuildOrganisationRows(int taggedRow, string unit, string owner)
        {
            var rows = new StringBuilder("<div class=\"space-y-2\">");
            for (var row = 0; row < 3; row++)
            {
                // unit and owner are appended as-is, and the result is later added as markup, so
                // any markup characters in them are read as HTML. An empty owner leaves an empty
                // small element.
                if (row == taggedRow)
                {
                    rows.Append("<div class=\"relative flex items-center justify-center h-6 gap-2\"><div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>")
                        .Append("<div class=\"relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center\"><span>A</span></div>")
                        .Append("<div class=\"relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1\"><span>")
                        .Append(unit)
                        .Append("</span> <small>")
                        .Append(owner)
                        .Append("</small></div></div>");
                }
                else
                {
                    // Plain rows keep the same h-6 height as the badged row, so the lines line up
                    // across neighbouring cards whichever row is tagged.
                    rows.Append("<div class=\"relative flex items-center justify-center h-6\"><div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div></div>");
                }
            }
            rows.Append("</div>");
            return rows.ToString();
        }
    }
}
