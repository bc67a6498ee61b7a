/*
 * Renders a widget that lays out six process columns in a horizontally scrolling area, with a
 * toolbar and a fullscreen button that navigates to the cockpit view for ElementId.
 * BuildRenderTree builds the outer frame and delegates each band to a helper inside its own
 * region: an optional KPI dashboard strip, journey headers, intro cards and organisation cards.
 * Each band is filled from its own hard-coded table in list order, so entries are matched to
 * columns only by position. The toolbar button flips IsDashboardOpen, and the next render shows or
 * hides the strip.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using System.Linq;
using System.Text.Json;
using Blazored.LocalStorage;
using Fluxor;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget;

[Authorize]
public class ProcessCockpitJourneyComponent3 : ComponentBase
{
    /// <summary>
    /// These properties are set by dependency injection before the first render; the null!
    /// initialisers only satisfy nullability checks.
    /// </summary>
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Read only when the fullscreen button is clicked, where it is passed to the navigation call.
    /// </summary>
    [Parameter]
    public Guid ElementId { get; init; }
    
    /// <summary>
    /// BuildIntros passes the second element as the intro text and the third as the image source;
    /// list order sets the column order of the intro band.
    /// </summary>
    private List<(string, string, string, string, string)> Items { get; set; } = new()
    {
        ("Vertragseingänge",
            "Im Vertragseingang werden die akquirierten Verträge durch die unterschiedlichen Eingangskanäle verarbeitet und automatisiert in der Digital Sales Plattform angelegt.",
            "https://assets.example/shared/Vertragseingaenge.jpg",
            "https://assets.example/shared/kpi/Vertragseingang.jpg", "Analyse Eingangskanäle"),
        ("Lieferantenwechsel",
            "Im Lieferantenwechsel werden Kunderverträge in die Umsetzung gebracht durch Marktkommunikation mit den beteiligten Markpartnern wie Vorlieferanten und Verteilnetzbetreibern.",
            "https://assets.example/shared/Lieferantenwechsel.jpg",
            "https://assets.example/shared/kpi/Lieferantenwechsel.jpg", "Durchlaufzeiten nach Prozessen"),
        ("Output Management",
            "Im Output Management werden jegliche Art von Kundenmitteilungen in Form von Post und Email an die Kunden versendet mit Augenmerk auf der vollständigen und chronologisch korrekten Bearbeitung aller Kunden.",
            "https://assets.example/shared/OutputManagement.jpg",
            "https://assets.example/shared/kpi/OutputManagement.jpg", "Splunk-Monitoring"),
        ("Widerruf",
            "Eingegangene Widerrufe werden auf ihre Berechtigung geprüft und ggf. abgelehnt. Bei akzeptierten Widerrufen wird der Vertrag storniert und unter Umständen die Belieferung gestoppt.",
            "https://assets.example/shared/Widerruf.jpg",
            "https://assets.example/shared/kpi/Widerrufe.jpg", "Analyse Widerruf"),
        ("Ersatz- oder Grundversorgung",
            "Im Rahmen der Ersatz- oder Grundversorgung wird die Energieversorgung jedes Haushalts durch den Grundversorger im Bilanzkreis sichergestellt.",
            "https://assets.example/shared/Ersatzversorgung.jpg",
            "https://assets.example/shared/kpi/Ersatzversorgung.jpg", "Analyse EoG"),
        ("Leeranlagenrecherche",
            "Die Leeranlagenrecherche dient der Identifikation von Geschäftspartnern bei Marktlokationen mit fehlendem Geschäftspartner.",
            "https://assets.example/shared/Leeranlagen.jpg",
            "https://assets.example/shared/kpi/Leeranlagenrecherche.jpg", "Dienstleisteranalyse"),
    };

    /// <summary>
    /// Each tuple is (title, value, target, color). BuildDashboards puts color into class names, so
    /// "green" yields bg-green-600 on the status dot.
    /// </summary>
    private List<(string, string, string, string)> Dashboards { get; set; } = new()
    {
        ("Bruttoakquise", "3.500", "TLV: 3.000", "green"),
        ("TTC14-Quote", "83 %", "TLV: 80%", "green"),
        ("Go-Live-Quote", "79 %", "TLV: 76%", "green"),
        ("Umgesetzte Neuverträge", "2.700", "TLV: 2.500", "green"),
        ("Durchlaufzeit", "Ø 12,5 Tage", "TLV: 10 Tage", "red"),
        ("Aktivquote EoG", "70 %", "TLV: 65 %", "green"),
    };

    /// <summary>
    /// A null KpiContent makes BuildJourneyHeaders leave out that parameter entirely, so the header
    /// component keeps its own default.
    /// </summary>
    private static readonly (string Title, string KpiLabel, string KpiColor, string? KpiContent)[] JourneyHeaders =
    {
        ("Vertragseingänge", "3500 Cases", "green", null),
        ("Lieferantenwechsel", "2700 Cases", "red",
            "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam era"),
        ("Output Management", "7978 Cases", "green", null),
        ("Widerruf", "127 Cases", "yellow", null),
        ("Ersatz- oder Grundversorgung", "789 Cases", "green", null),
        ("Leeranlagenrecherche", "5200 Cases", "green", null),
    };

    /// <summary>
    /// ActiveRow picks which of the three rows in the card shows the badge with unit and owner; a
    /// value outside 0 to 2 yields three plain divider rows. For example, (1, "Supply Logistics",
    /// …) fills the middle row.
    /// </summary>
    private static readonly (int ActiveRow, string Unit, string Owner)[] OrganisationCards =
    {
        (0, "Vertrieb", "(xxx)"),
        (1, "Supply Logistics", "(Jonas Beispiel)"),
        (1, "Corresp. Mgmt", "(Lena Muster)"),
        (2, "???", ""),
        (0, "EoG", "(Petra Probe)"),
        (1, "LAR", "(Petra Probe)"),
    };

    /// <summary>
    /// This is a parameter but is also changed locally by ToggleDashboard; if a parent re-render
    /// supplies it again, the supplied value replaces the toggled one.
    /// </summary>
    [Parameter] public bool IsDashboardOpen { get; set; }

    /// <summary>
    /// Sequence numbers are fixed constants so the render-tree diff can match frames between
    /// renders. Each helper runs inside OpenRegion, which gives it its own numbering space, so
    /// helpers can restart at 0 without clashing with the numbers used here.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "pt-12 pb-2 flex flex-col items-start");
        builder.OpenRegion(4);
        BuildToolbar(builder);
        builder.CloseRegion();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "w-full overflow-x-auto scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");
        builder.AddAttribute(7, "style", "scroll-snap-type: x mandatory;");
        // Because the dashboard region keeps the constant sequence number 8, leaving it out when
        // closed still lets the diff match the elements that follow it.
        if (IsDashboardOpen)
        {
            builder.OpenRegion(8);
            BuildDashboards(builder);
            builder.CloseRegion();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "flex flex-col gap-2.5 pb-4");
        builder.OpenRegion(11);
        BuildJourneyHeaders(builder);
        builder.CloseRegion();
        builder.OpenRegion(12);
        BuildIntros(builder);
        builder.CloseRegion();
        builder.OpenRegion(13);
        BuildOrganisationCards(builder);
        builder.CloseRegion();
        builder.CloseElement();

        // These two closes end the scroll area opened with sequence 5 and the padded wrapper
        // opened with sequence 2, in that order.
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "flex justify-center w-full mt-4");
        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "class", "btn btn--dark space-x-2 rounded-full");
        // Passes ElementId and an empty string to the navigation service; the handler is bound to
        // this component, so the component re-renders after the click.
        builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToCockpit3(ElementId, "")));
        builder.AddMarkupContent(19, "<i class=\"fas fa-up-right-and-down-left-from-center\"></i> ");
        builder.OpenElement(20, "span");
        // Looks up the button caption through the shared resources; when the key has no entry, the
        // localizer returns the key name itself.
        builder.AddContent(21, Localizer["Journal_Graphic_Fullscreen"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Invoked through an EventCallback whose receiver is this component, so ComponentBase
    /// re-renders after the flip and BuildRenderTree adds or removes the dashboard region.
    /// </summary>
    private void ToggleDashboard() => IsDashboardOpen = !IsDashboardOpen;

    /// <summary>
    /// The empty first div takes the left slot of the justify-between row, which places the title
    /// between it and the Dashboard button.
    /// </summary>
    private void BuildToolbar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-trueGray-200 flex items-center justify-between text-trueGray-600 mb-1 w-full rounded font-semibold text-sm");
        builder.AddMarkupContent(2, "<div></div>");
        builder.AddMarkupContent(3, "<span class=\"py-2 px-4\">Financial Management</span>");
        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDashboard));
        builder.AddAttribute(6, "class", "bg-blue-600 hover:bg-blue-700 transition-all duration-300 font-medium inline-flex items-center gap-1 text-white px-4 py-2 rounded-r");
        builder.AddMarkupContent(7, "<span>Dashboard</span> <i class=\"fas fa-chevron-down\"></i>");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Sequence numbers repeat on each loop pass and the cards have no keys, so the diff matches
    /// the cards by position in Dashboards.
    /// </summary>
    private void BuildDashboards(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex gap-x-1 mb-2.5");
        foreach (var (title, value, target, color) in Dashboards)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "relative p-4 flex flex-col justify-between text-center gap-4 bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px]");

            builder.OpenElement(4, "p");
            builder.AddAttribute(5, "class", "text-sm font-medium text-trueGray-500");
            builder.AddContent(6, title);
            builder.CloseElement();

            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "class", "text-2xl font-bold text-trueGray-800");
            builder.AddContent(9, value);
            builder.CloseElement();

            builder.OpenElement(10, "p");
            builder.AddAttribute(11, "class", "text-sm font-medium text-trueGray-500");
            builder.AddContent(12, target);
            builder.CloseElement();

            // The status dot is two stacked spans of the same colour: the outer one runs the ping
            // animation and the inner one is the solid dot.
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "absolute top-4 right-4 flex h-2.5 w-2.5");
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", $"animate-ping absolute inline-flex h-full w-full rounded-full bg-{color}-600 opacity-75");
            builder.CloseElement();
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", $"relative inline-flex rounded-full h-2.5 w-2.5 bg-{color}-600");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Every header gets the same icon and icon colour; only the title and KPI fields come from
    /// JourneyHeaders.
    /// </summary>
    private void BuildJourneyHeaders(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex gap-x-1 items-start z-[3]");
        foreach (var (title, kpiLabel, kpiColor, kpiContent) in JourneyHeaders)
        {
            builder.OpenComponent<JourneyHeaderComponent>(2);
            builder.AddComponentParameter(3, "Title", title);
            builder.AddComponentParameter(4, "KpiLabel", kpiLabel);
            builder.AddComponentParameter(5, "KpiColor", kpiColor);
            builder.AddComponentParameter(6, "Icon", "subprocess-plus");
            builder.AddComponentParameter(7, "IconColor", "blue-600");
            // Only entries with text get the KpiContent fragment; in the current table that is
            // just the second header.
            if (kpiContent != null)
            {
                // AddContent adds the text as a plain text node, so it is encoded rather than read
                // as markup.
                builder.AddComponentParameter(8, "KpiContent", (RenderFragment)(content => content.AddContent(0, kpiContent)));
            }
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Builds one IntroComponent per Items entry in a single flex row, using only the text and
    /// image fields.
    /// </summary>
    private void BuildIntros(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex gap-x-1");
        foreach (var item in Items)
        {
            builder.OpenComponent<IntroComponent>(2);
            builder.AddComponentParameter(3, "Text", item.Item2);
            builder.AddComponentParameter(4, "ImageSrc", item.Item3);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    private void BuildOrganisationCards(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex gap-x-1 relative items-start");
        foreach (var (activeRow, unit, owner) in OrganisationCards)
        {
            // The markup string is built before the lambda, so each fragment captures the finished
            // string for its own card and not the loop variables.
            var markup = BuildOrganisationRows(activeRow, unit, owner);
            builder.OpenComponent<GridCardComponent>(2);
            builder.AddComponentParameter(3, "Title", "Organisations");
            builder.AddComponentParameter(4, "Icon", "users");
            builder.AddComponentParameter(5, "IconColor", "yellow-500");
            // Title, icon, count, open state and padding are fixed values, so the six cards differ
            // only in their row markup.
            builder.AddComponentParameter(6, "Count", "4");
            builder.AddComponentParameter(7, "IsOpen", true);
            builder.AddComponentParameter(8, "Padding", false);
            // The string goes in through AddMarkupContent, so it is inserted as HTML rather than
            // shown as text.
            builder.AddComponentParameter(9, "Content", (RenderFragment)(content => content.AddMarkupContent(0, markup)));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Builds three fixed-height rows inside a space-y-2 wrapper. For example, with activeRow 2,
    /// rows 0 and 1 are bare divider lines and row 2 holds the "A" badge and the unit/owner badge
    /// over the line. An empty owner leaves an empty small element.
    /// </summary>
    private static string BuildOrganisationRows(int activeRow, string unit, string owner)
    {
        // This 1px rule is centred absolutely inside each row; the z-[1] badges in the active row
        // are drawn above it.
        const string line = "<div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>";
        var markup = new StringBuilder("<div class=\"space-y-2\">");
        for (var row = 0; row < 3; row++)
        {
            if (row == activeRow)
            {
                markup.Append("<div class=\"relative flex items-center justify-center h-6 gap-2\">")
                    .Append(line)
                    .Append("<div class=\"relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center\"><span>A</span></div>")
                    .Append("<div class=\"relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1\"><span>")
                    .Append(unit)
                    .Append("</span> <small>")
                    .Append(owner)
                    .Append("</small></div></div>");
            }
            else
            {
                markup.Append("<div class=\"relative flex items-center justify-center h-6\">")
                    .Append(line)
                    .Append("</div>");
            }
        }
        // Closes the space-y-2 wrapper opened when the StringBuilder was created.
        markup.Append("</div>");
        return markup.ToString();
    }
}
