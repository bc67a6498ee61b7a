/*
 * Renders a fixed process matrix in Blazor. It has a sticky title bar whose button shows or hides
 * a strip of KPI dashboard tiles. Below that is a scrolling stack of rows, each laying out one
 * card per journey column. BuildRenderTree calls the row helpers in a set top-to-bottom order;
 * they either emit frames directly or return RenderFragments, most of which wrap prebuilt HTML
 * strings through Markup. The only state the code changes is two flags. The title-bar button flips
 * IsDashboardOpen, while every journey header's details click and the detail panel's close both
 * call ToggleDetail, and each such event re-renders the component.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip.Popper;
using Fluxor;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components
{
	/// <summary>
	/// Builds all of its markup in BuildRenderTree rather than a Razor template. Every element,
	/// attribute and child component is emitted as explicit frames with literal sequence numbers,
	/// which the Blazor diff uses to match frames between renders.
	/// </summary>
	[Authorize]
	public class MatrixComponent : ComponentBase
	{
		[Inject]
		private IDateService DateService { get; set; }
		[Inject]
		private INavigationService NavigationService { get; set; }
		[Inject]
		private IStringLocalizer<SharedResources> Localizer { get; set; }
		[Inject]
		private IDispatcher Dispatcher { get; set; }

		/// <summary>
		/// These four entries are the journey columns. Their count decides how many cards AddIntros
		/// and each AddItemRow emit. The header, organisation, input/output, IT system and activity
		/// rows are hard-coded to four cards in the same order, so adding or removing an entry here
		/// puts those rows out of line. Only description and image are read in this class.
		/// </summary>
		private List<(string title, string description, string image)> Items { get; set; } = new()
		{
			new("Konzept Plausibilisierung (KPP)", "Der Prozess \"Konzept Plausibilisierung\" ist ein Verfahren der Stufe 3, das darauf abzielt, die Validität und Glaubwürdigkeit vorgeschlagener Konzepte innerhalb eines Projekts oder organisatorischen Rahmens zu validieren.", "/assets/images/cockpitJourney3/konzept-plausibilisierung.jpg"),
			new("Lieferantenauswahl", "Die Lieferantenauswahl ist der Prozess, bei dem ein Unternehmen aus einer Gruppe von potenziellen Lieferanten den am besten geeigneten Lieferanten auswählt, der die Anforderungen und Kriterien des Unternehmens am besten erfüllt.", "/assets/images/cockpitJourney3/lieferantenauswahl.jpg"),
			new("Änderungsmanagement", "Im Änderungsprozess gibt es, neben den gewöhnlichen im Projektmanagement üblichen Rollen (Projektleitung, Teilprojektleitung, etc.)", "/assets/images/cockpitJourney3/aenderungsmanagement.jpg"),
			new("Bestellabwicklung", "Bestellabwicklung ist der Prozess, der die gesamte Abwicklung einer Kundenbestellung abdeckt – von der Auftragsannahme über die Lagerung und den Versand der Produkte bis hin zur Lieferung und eventuellen Retouren.", "/assets/images/cockpitJourney3/bestellabwicklung.jpg"),
		};

		/// <summary>
		/// KPI tiles shown while the dashboard strip is open. The color is spliced into Tailwind
		/// class names, so "green" yields bg-green-600 for the live dot, which only takes effect if
		/// the stylesheet defines that class.
		/// </summary>
		private List<(string title, string value, string tlv, string color)> Dashboards { get; set; } = new()
		{
			new("Bruttoakquise", "3.500", "TLV: 3.000", "green"),
			new("TTC14-Quote", "83 %", "TLV: 80%", "green"),
			new("Go-Live-Quote", "79 %", "TLV: 76%", "green"),
			new("Umgesetzte Neuverträge", "2.700", "TLV: 2.500", "green"),
		};

		/// <summary>
		/// Flipped by the title-bar Dashboard button; when true, AddDashboards runs inside the
		/// scroll container before the row stack.
		/// </summary>
		private bool IsDashboardOpen { get; set; } = false;
		/// <summary>
		/// Decides whether a DetailComponent is appended after the scroll container. Every journey
		/// header shares this flag, so all headers open the same panel.
		/// </summary>
		private bool IsDetailVisible { get; set; } = false;

		/// <summary>
		/// Serves both as each JourneyHeaderComponent's OnDetailsClick and as the DetailComponent's
		/// OnClose. Because it flips the flag rather than setting it, a header click while the
		/// panel is open closes it.
		/// </summary>
		private void ToggleDetail()
		{
			IsDetailVisible = !IsDetailVisible;
		}

		/// <summary>
		/// A thin line centred across its row by absolute positioning. The row helpers place it
		/// first and lift their real content with relative z-[1], so the boxes sit on top of the
		/// line.
		/// </summary>
		private const string Divider = "<div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>";

		/// <summary>
		/// Placeholder with OrganisationRow's h-6 height, so a card with a gap still keeps each
		/// organisation in the same vertical slot as the neighbouring cards.
		/// </summary>
		private const string EmptyOrganisationRow = "<div class=\"relative px-10 flex items-center justify-start h-6\">" + Divider + "</div>";

		/// <summary>
		/// Has the same h-10 inner box as BusinessObjectRow but no background or text, keeping the
		/// input/output cards at equal height.
		/// </summary>
		private const string EmptyBusinessObjectRow = "<div class=\"relative flex items-center justify-around\">" + Divider + "<div class=\"w-full mx-4 relative z-[1] px-3 h-10\"></div></div>";

		/// <summary>
		/// Static attachment list appended under every document group by AddDocumentGroup.
		/// </summary>
		private const string Attachments =
			"<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\">" +
			"<button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-file-pdf text-trueGray-400\"></i><span>Name of Attachment</span></button>" +
			"<button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-globe text-trueGray-400\"></i><span>Name of another Attachment</span></button>" +
			"</div>";

		/// <summary>
		/// Built once for the class and passed as the kpiContent of a single task. A non-null
		/// kpiContent also makes AddTask set KpiImportant.
		/// </summary>
		private static readonly RenderFragment ErrorRateDetails = Markup(
			"<div class=\"space-y-1\"><dl>" +
			"<div class=\"grid grid-cols-2\"><dt>Cases</dt><dd class=\"font-semibold\">5800</dd></div>" +
			"<div class=\"grid grid-cols-2\"><dt>Fehlerquote</dt><dd class=\"font-semibold\">15%</dd></div>" +
			"</dl><p class=\"line-clamp-3 leading-tight\">Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam era…</p></div>");

		/// <summary>
		/// Frame order matters. First comes the sticky bar with the Dashboard button, then a scroll
		/// container holding the optional dashboard strip and the row stack. Last is the optional
		/// detail panel, a sibling outside the scroll area. Each OpenElement and OpenComponent must
		/// be closed in nesting order, or the tree is malformed.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "sticky top-0 z-[4] bg-trueGray-200 flex items-center justify-between text-trueGray-600 mb-1 w-full rounded font-semibold text-sm");
			// The empty div and the button flank the title, so justify-between centres it.
			builder.AddMarkupContent(2, "<div></div><span class=\"py-2 px-4\">Direkter Einkauf</span>");
			builder.OpenElement(3, "button");
			// Creating the callback with this as receiver re-renders the component after the
			// click, which makes the strip appear or disappear.
			builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsDashboardOpen = !IsDashboardOpen));
			builder.AddAttribute(5, "class", "bg-blue-600 hover:bg-blue-700 transition-all duration-300 font-medium inline-flex items-center gap-1 text-white px-4 py-2 rounded-r");
			builder.AddMarkupContent(6, "<span>Dashboard</span><i class=\"fas fa-chevron-down\"></i>");
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "class", "overflow-auto w-full");
			// The strip opens inside the overflow-auto container, so it scrolls together with the
			// rows.
			if (IsDashboardOpen)
			{
				AddDashboards(builder);
			}

			builder.OpenElement(9, "div");
			builder.AddAttribute(10, "class", "flex flex-col gap-2.5 pb-20");
			// Each helper opens and closes exactly one wrapper of its own, so the calls can be
			// reordered to reorder rows.
			AddJourneyHeaders(builder);
			AddIntros(builder);
			AddOrganisations(builder);
			AddInputsOutputs(builder);
			AddItSystems(builder);
			AddActivities(builder);
			// The remaining rows repeat one card per Items entry. AddDocuments is a method group
			// that converts to a RenderFragment, and the LinkList fragments are rebuilt on every
			// render.
			AddItemRow(builder, "Dokumente", "file", "trueGray-500", "4", AddDocuments);
			AddItemRow(builder, "Anforderungen", "lightbulb", "violet-800", "4", LinkList("link", "Automate invoice", "Optimize bookings", "Establish new controls"));
			AddItemRow(builder, "Risiken", "triangle-exclamation", "red-600", "3", LinkList("link", "Production delay", "Late delivery goods"));
			AddItemRow(builder, "Kontrollen", "file", "trueGray-700", "7", LinkList(null, "Messung", "Überwachung"));
			AddItemRow(builder, "Chancen", "arrow-trend-up", "cyan-500", "2", LinkList(null, "Kundenzufriedenheit", "Einsparungen"));
			AddItemRow(builder, "Normen", "check", "stone-400", "2", LinkList("file-pdf", "Standard Nr. 01", "Standard Nr. 02"));
			builder.CloseElement();
			builder.CloseElement();

			if (IsDetailVisible)
			{
				builder.OpenComponent<DetailComponent>(11);
				// OnClose flips the same flag that opened the panel, so closing hides it on the
				// next render.
				builder.AddComponentParameter(12, "OnClose", EventCallback.Factory.Create(this, ToggleDetail));
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// Emits one tile per Dashboards entry. The loop reuses sequence numbers 2 to 9 for each
		/// tile, which Blazor accepts for repeated content.
		/// </summary>
		private void AddDashboards(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1 mb-2.5");
			foreach (var dashboard in Dashboards)
			{
				builder.OpenElement(2, "div");
				builder.AddAttribute(3, "class", "relative p-4 flex flex-col justify-between text-center gap-4 bg-white w-full min-w-[280px] sm:min-w-[320px] max-w-[320px]");
				AddParagraph(builder, "text-sm font-medium text-trueGray-500", dashboard.title);
				AddParagraph(builder, "text-2xl font-bold text-trueGray-800", dashboard.value);
				AddParagraph(builder, "text-sm font-medium text-trueGray-500", dashboard.tlv);
				builder.OpenElement(4, "span");
				builder.AddAttribute(5, "class", "absolute top-4 right-4 flex h-2.5 w-2.5");
				builder.OpenElement(6, "span");
				// Two stacked spans form the live indicator: the outer one pings at 75% opacity
				// and the inner one is the solid dot, both coloured from dashboard.color.
				builder.AddAttribute(7, "class", "animate-ping absolute inline-flex h-full w-full rounded-full bg-" + dashboard.color + "-600 opacity-75");
				builder.CloseElement();
				builder.OpenElement(8, "span");
				builder.AddAttribute(9, "class", "relative inline-flex rounded-full h-2.5 w-2.5 bg-" + dashboard.color + "-600");
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.CloseElement();
		}

		/// <summary>
		/// AddContent inserts the text as an encoded text node, unlike the markup helpers, so
		/// dashboard values are shown literally.
		/// </summary>
		private static void AddParagraph(RenderTreeBuilder builder, string cssClass, string text)
		{
			builder.OpenElement(0, "p");
			builder.AddAttribute(1, "class", cssClass);
			builder.AddContent(2, text);
			builder.CloseElement();
		}

		/// <summary>
		/// Four hard-coded headers in the same order as Items. They stick at z-[3], one layer under
		/// the title bar's z-[4].
		/// </summary>
		private void AddJourneyHeaders(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1 items-start sticky top-[0px] z-[3]");
			AddJourneyHeader(builder, "Konzept Plausibilisierung (KPP)", "~100 KPPs pro Jahr", "green");
			// Only this header supplies a KPI content fragment; the inline lambda is itself a
			// RenderFragment.
			AddJourneyHeader(builder, "Lieferantenauswahl", "~2000 Vergaben pro Jahr", "red",
				content => content.AddContent(0, "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam era"));
			// An empty label and colour are passed through as they are; how they look is left to
			// JourneyHeaderComponent.
			AddJourneyHeader(builder, "Änderungsmanagement", "", "");
			AddJourneyHeader(builder, "Bestellabwicklung", "~240k Neubestellungen pro Jahr", "yellow");
			builder.CloseElement();
		}

		/// <summary>
		/// Every header gets the same icon, icon colour and ToggleDetail callback. KpiContent is
		/// added only when given, so otherwise the child component keeps its own default.
		/// </summary>
		private void AddJourneyHeader(RenderTreeBuilder builder, string title, string kpiLabel, string kpiColor, RenderFragment kpiContent = null)
		{
			builder.OpenComponent<JourneyHeaderComponent>(0);
			builder.AddComponentParameter(1, "OnDetailsClick", EventCallback.Factory.Create(this, ToggleDetail));
			builder.AddComponentParameter(2, "Title", title);
			builder.AddComponentParameter(3, "KpiLabel", kpiLabel);
			builder.AddComponentParameter(4, "KpiColor", kpiColor);
			builder.AddComponentParameter(5, "Icon", "subprocess-plus");
			builder.AddComponentParameter(6, "IconColor", "blue-600");
			if (kpiContent != null)
			{
				builder.AddAttribute(7, "KpiContent", kpiContent);
			}
			builder.CloseComponent();
		}

		/// <summary>
		/// One IntroComponent per Items entry, with the description as text and the image path as
		/// source.
		/// </summary>
		private void AddIntros(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1");
			foreach (var item in Items)
			{
				builder.OpenComponent<IntroComponent>(2);
				builder.AddComponentParameter(3, "Text", item.description);
				builder.AddComponentParameter(4, "ImageSrc", item.image);
				builder.CloseComponent();
			}
			builder.CloseElement();
		}

		/// <summary>
		/// Four organisation cards with five slots each. The slot positions are fixed: M-Resort,
		/// E-Resort, FC, TV, QMT. EmptyOrganisationRow fills any slot a column does not use, so the
		/// rows line up across cards.
		/// </summary>
		private static void AddOrganisations(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1 relative items-start");
			AddOrganisationCard(builder,
				OrganisationRow("M-Resort", "(Einkauf)"),
				OrganisationRow("E-Resort", "(Entwicklung)"),
				OrganisationRow("FC", "(Controlling)"),
				OrganisationRow("TV", "(Logistik)"),
				OrganisationRow("QMT", ""));
			AddOrganisationCard(builder,
				OrganisationRow("M-Resort", "(Einkauf)"),
				OrganisationRow("E-Resort", "(Entwicklung)"),
				EmptyOrganisationRow,
				EmptyOrganisationRow,
				EmptyOrganisationRow);
			AddOrganisationCard(builder,
				OrganisationRow("M-Resort", "(Einkauf)"),
				OrganisationRow("E-Resort", "(Entwicklung)"),
				EmptyOrganisationRow,
				OrganisationRow("TV", "(Logistik)"),
				EmptyOrganisationRow);
			AddOrganisationCard(builder,
				OrganisationRow("M-Resort", "(Einkauf)"),
				EmptyOrganisationRow,
				EmptyOrganisationRow,
				OrganisationRow("TV", "(Logistik)"),
				EmptyOrganisationRow);
			builder.CloseElement();
		}

		/// <summary>
		/// Joins the row strings into one markup block. Every card gets the literal count "4",
		/// however many slots are filled, and is opened without padding.
		/// </summary>
		private static void AddOrganisationCard(RenderTreeBuilder builder, params string[] rows)
		{
			AddGridCard(builder, "Organisations", "users", "yellow-500", "4",
				Markup("<div class=\"space-y-2\">" + string.Concat(rows) + "</div>"), isOpen: true, padding: false);
		}

		/// <summary>
		/// Name and area are joined into HTML without encoding, so they must be plain text without
		/// markup characters. An empty area yields an empty small element, as for QMT.
		/// </summary>
		private static string OrganisationRow(string name, string area)
		{
			return "<div class=\"relative px-10 flex items-center justify-start h-6 gap-2\">" + Divider +
				"<div class=\"relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center\"><span>A</span></div>" +
				"<div class=\"relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1\"><span>" + name + "</span> <small>" + area + "</small></div></div>";
		}

		/// <summary>
		/// Each card has six business-object slots, so the row keeps one height. The first and
		/// third cards hold six placeholders with count "0". The second has five names plus one
		/// placeholder, and the fourth has six entries.
		/// </summary>
		private static void AddInputsOutputs(RenderTreeBuilder builder)
		{
			// One array is reused by both empty cards; each BusinessObjects call concatenates it
			// into its own string.
			var emptyRows = Enumerable.Repeat(EmptyBusinessObjectRow, 6).ToArray();

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1 items-start");
			AddGridCard(builder, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "0", BusinessObjects(emptyRows), isOpen: true, padding: false);
			AddGridCard(builder, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "5", BusinessObjects(
				BusinessObjectRow("Sachnummer"),
				BusinessObjectRow("Lieferant"),
				BusinessObjectRow("Preiskondition"),
				BusinessObjectRow("Rohstoffinformation"),
				BusinessObjectRow("Zielwert"),
				EmptyBusinessObjectRow), isOpen: true, padding: false);
			AddGridCard(builder, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "0", BusinessObjects(emptyRows), isOpen: true, padding: false);
			AddGridCard(builder, "Inputs / Outputs", "arrow-right-from-line", "blue-600", "6", BusinessObjects(
				BusinessObjectRow("Sachnummer"),
				BusinessObjectStatusRow("Lieferant", "150 Orders", "green", false),
				BusinessObjectRow("Preiskondition"),
				BusinessObjectStatusRow("Rohstoffinformation", "300 Invoices", "red", true),
				BusinessObjectRow("Bedarfsort"),
				BusinessObjectRow("Produktkategorie")), isOpen: true, padding: false);
			builder.CloseElement();
		}

		/// <summary>
		/// Wraps the rows under a Business object label. The concatenation runs here, so the
		/// returned fragment holds a finished string and sees no later change to the array.
		/// </summary>
		private static RenderFragment BusinessObjects(params string[] rows)
		{
			return Markup("<div class=\"space-y-4\"><div><label class=\"px-4 text-trueGray-400 text-xs font-semibold\">Business object</label>" +
				"<div class=\"my-2 space-y-2\">" + string.Concat(rows) + "</div></div></div>");
		}

		private static string BusinessObjectRow(string name)
		{
			return "<div class=\"relative flex items-center justify-center\">" + Divider +
				"<div class=\"w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center border border-transparent\">" +
				"<span class=\"text-sm font-semibold truncate\">" + name + "</span></div></div>";
		}

		/// <summary>
		/// With warning false, the colour shows only on the live dot; with warning true, it also
		/// colours the border and text and puts a warning icon before the info. Example:
		/// ("Rohstoffinformation", "300 Invoices", "red", true) gives border-red-600 and
		/// text-red-600, while ("Lieferant", "150 Orders", "green", false) keeps
		/// border-transparent.
		/// </summary>
		private static string BusinessObjectStatusRow(string name, string info, string color, bool warning)
		{
			var border = warning ? "border-" + color + "-600" : "border-transparent";
			var textClass = warning ? "flex flex-col text-" + color + "-600" : "flex flex-col";
			var prefix = warning ? "<i class=\"fas fa-triangle-exclamation\"></i> " : "";

			return "<div class=\"relative flex items-center justify-center\">" + Divider +
				"<div class=\"w-full mx-4 relative z-[1] px-3 h-10 rounded bg-trueGray-100 text-trueGray-600 flex items-center justify-between border " + border + "\">" +
				"<div class=\"" + textClass + "\"><span class=\"text-sm font-semibold truncate leading-tight\">" + name + "</span>" +
				"<span class=\"text-xs truncate\">" + prefix + info + "</span></div>" +
				"<span class=\"relative flex h-2.5 w-2.5\"><span class=\"animate-ping absolute inline-flex h-full w-full rounded-full bg-" + color + "-600 opacity-75\"></span>" +
				"<span class=\"relative inline-flex rounded-full h-2.5 w-2.5 bg-" + color + "-600\"></span></span></div></div>";
		}

		/// <summary>
		/// Four cards of system buttons. The count strings are passed separately and not derived
		/// from the buttons; for example, the third card shows "5" with four buttons.
		/// </summary>
		private static void AddItSystems(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1");
			AddGridCard(builder, "IT Systems", "box", "sky-500", "5", SystemList(
				SystemButton("KPP 2.0", "window"),
				SystemButton("SAP KMG", "window"),
				SystemButton("PPT", "file-ppt"),
				SystemButton("Excel", "file-excel"),
				SystemButton("Email", "envelope")), isOpen: true);
			AddGridCard(builder, "IT Systems", "box", "sky-500", "2", SystemList(
				SystemButton("PEP", "window"),
				SystemButton("PEP PDM", "window")), isOpen: true);
			AddGridCard(builder, "IT Systems", "box", "sky-500", "5", SystemList(
				SystemButton("gAMS", "window"),
				SystemButton("PortalM", "window"),
				SystemButton("myParts", "window"),
				SystemButton("IRAM", "window")), isOpen: true);
			AddGridCard(builder, "IT Systems", "box", "sky-500", "5", SystemList(
				SystemButton("Excel", "file-excel"),
				SystemButton("SAP SRM", "window")), isOpen: true);
			builder.CloseElement();
		}

		private static RenderFragment SystemList(params string[] buttons)
		{
			return Markup("<div class=\"space-y-1\">" + string.Concat(buttons) + "</div>");
		}

		/// <summary>
		/// The icon is appended to fa-, so "file-excel" becomes the class fa-file-excel. The name
		/// is inserted into the markup without encoding.
		/// </summary>
		private static string SystemButton(string name, string icon)
		{
			return "<button class=\"text-sky-500 rounded p-2 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\">" +
				"<span class=\"font-medium text-sm\">" + name + "</span><i class=\"fas fa-fw fa-" + icon + "\"></i></button>";
		}

		/// <summary>
		/// Four activity cards with four tasks each. IconLib "kit" is forwarded with the
		/// evvitor-task icon name, and only one task carries ErrorRateDetails.
		/// </summary>
		private static void AddActivities(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1");
			AddGridCard(builder, "Activities", "evvitor-task", "blue-500", "4", Activities(
				("KPP Planung und Auftragsklärung", "251 Cases", "green", null),
				("Kick-off KPP Team", "1025 Cases", "green", null),
				("Konzeptalternativen aufzeigen ", "789 Cases", "green", null),
				("Konzeptempfehlung erarbeiten ", "922 Cases", "green", null)), isOpen: true, iconLib: "kit");
			AddGridCard(builder, "Activities", "evvitor-task", "blue-500", "4", Activities(
				("Vergabe anlegen, Konzept- und Vergabestrategie entwickeln", "3225 Cases", "green", null),
				("Kickoffkleeblatt vorbereiten und durchführen", "2991 Cases", "green", null),
				("Angebote bewerten und verhandeln", "5800 Cases", "red", ErrorRateDetails),
				("Vergabe vorbereiten, durchführen und abschließen", "2644 Cases", "green", null)), isOpen: true, iconLib: "kit");
			AddGridCard(builder, "Activities", "evvitor-task", "blue-500", "4", Activities(
				("Änderung", "7978 Cases", "green", null),
				("NAEL-Freigabe", "678 Cases", "green", null),
				("Neuanlagenänderungsliste", "1025 Cases", "green", null),
				("Festlegung technischer Stand", "251 Cases", "green", null)), isOpen: true, iconLib: "kit");
			AddGridCard(builder, "Activities", "evvitor-task", "blue-500", "4", Activities(
				("Bestellanforderungen erfassen", "12678 Cases", "yellow", null),
				("Kontrakt schreiben", "244 Cases", "yellow", null),
				("Kontrakt genehmigen", "127 Cases", "yellow", null),
				("Kontrakt erneuern/schließen", "164 Cases", "green", null)), isOpen: true, iconLib: "kit");
			builder.CloseElement();
		}

		/// <summary>
		/// Returns a closure over the task array that runs whenever the card renders its Content:
		/// first the filter box, then a list div with one TaskComponent per task. Sequence numbers
		/// 10 and 11 here and 12 to 19 in AddTask stay clear of AddFilter's 0 to 8, because all
		/// three write into the same fragment.
		/// </summary>
		private static RenderFragment Activities(params (string title, string kpiLabel, string liveColor, RenderFragment kpiContent)[] tasks)
		{
			return content =>
			{
				AddFilter(content);
				content.OpenElement(10, "div");
				content.AddAttribute(11, "class", "my-2 space-y-2");
				foreach (var task in tasks)
				{
					AddTask(content, task.title, task.kpiLabel, task.liveColor, task.kpiContent);
				}
				content.CloseElement();
			};
		}

		/// <summary>
		/// The Dropdown toggle is positioned absolutely over the input's left edge, which is why
		/// the input has pl-11. The filter icon sits at the right and ignores pointer events, so
		/// clicks reach the input.
		/// </summary>
		private static void AddFilter(RenderTreeBuilder content)
		{
			content.OpenElement(0, "div");
			content.AddAttribute(1, "class", "relative");
			content.OpenElement(2, "div");
			content.AddAttribute(3, "class", "absolute left-1 top-1/2 -translate-y-1/2 z-[2]");
			content.OpenComponent<Dropdown>(4);
			content.AddComponentParameter(5, "Placement", TooltipPlacement.BottomStart);
			content.AddAttribute(6, "Toggle", Markup("<button class=\"px-1.5 py-1 rounded-sm text-sm bg-trueGray-200 text-trueGray-500\"><span>All</span> <i class=\"fas fa-caret-down\"></i></button>"));
			content.AddAttribute(7, "Content", Markup("<div class=\"px-4 py-3 space-y-3 w-full max-w-sm\"></div>"));
			content.CloseComponent();
			content.CloseElement();
			content.AddMarkupContent(8,
				"<input class=\"overflow-hidden placeholder-trueGray-400 pl-11 pr-1 py-1 border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm outline-none focus:ring-1 focus:ring-trueGray-400 focus:border-trueGray-400 text-sm\" name=\"filter\" type=\"text\" placeholder=\"Type to filter list\" autocomplete=\"on\">" +
				"<i class=\"fas fa-filter absolute pointer-events-none right-1.5 top-1/2 -translate-y-1/2 text-trueGray-400\"></i>");
			content.CloseElement();
		}

		/// <summary>
		/// Kpi and Live are always true. KpiImportant and KpiContent are set only together, when
		/// kpiContent is non-null.
		/// </summary>
		private static void AddTask(RenderTreeBuilder content, string title, string kpiLabel, string liveColor, RenderFragment kpiContent)
		{
			content.OpenComponent<TaskComponent>(12);
			content.AddComponentParameter(13, "Title", title);
			content.AddComponentParameter(14, "Kpi", true);
			content.AddComponentParameter(15, "KpiLabel", kpiLabel);
			if (kpiContent != null)
			{
				content.AddComponentParameter(16, "KpiImportant", true);
			}
			content.AddComponentParameter(17, "Live", true);
			content.AddComponentParameter(18, "LiveColor", liveColor);
			if (kpiContent != null)
			{
				content.AddAttribute(19, "KpiContent", kpiContent);
			}
			content.CloseComponent();
		}

		/// <summary>
		/// Emits one card per Items entry. Every card gets the same title, icon, count and content
		/// fragment, so the columns of these rows are identical.
		/// </summary>
		private void AddItemRow(RenderTreeBuilder builder, string title, string icon, string iconColor, string count, RenderFragment content)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex gap-x-1 items-start");
			foreach (var item in Items)
			{
				AddGridCard(builder, title, icon, iconColor, count, content);
			}
			builder.CloseElement();
		}

		/// <summary>
		/// Uses sequence numbers 0 and 1 for its wrapper, leaving 2 to 10 to AddDocumentGroup
		/// inside the same fragment.
		/// </summary>
		private static void AddDocuments(RenderTreeBuilder content)
		{
			content.OpenElement(0, "div");
			content.AddAttribute(1, "class", "space-y-1");
			AddDocumentGroup(content, "Standard Nr. 01", "yellow", "Template");
			AddDocumentGroup(content, "Guideline", "trueGray", "Guideline");
			content.CloseElement();
		}

		/// <summary>
		/// A bordered box with the name and a Tag on one line, followed by the shared Attachments
		/// list. The name goes into markup without encoding.
		/// </summary>
		private static void AddDocumentGroup(RenderTreeBuilder content, string name, string tagColor, string tagTitle)
		{
			content.OpenElement(2, "div");
			content.AddAttribute(3, "class", "rounded ring-1 ring-inset ring-trueGray-200 outline-none overflow-hidden");
			content.OpenElement(4, "div");
			content.AddAttribute(5, "class", "flex items-center justify-between mb-1 pt-2 px-2");
			content.AddMarkupContent(6, "<span class=\"font-medium text-sm\">" + name + "</span>");
			content.OpenComponent<Tag>(7);
			content.AddComponentParameter(8, "Color", tagColor);
			content.AddComponentParameter(9, "Title", tagTitle);
			content.CloseComponent();
			content.CloseElement();
			content.AddMarkupContent(10, Attachments);
			content.CloseElement();
		}

		/// <summary>
		/// A null icon gives no icon markup; otherwise every entry ends in the same icon. Example:
		/// "link" with three entries yields three buttons, each followed by an fa-link icon.
		/// string.Concat runs the deferred Select once here, so the fragment holds a fixed string.
		/// </summary>
		private static RenderFragment LinkList(string icon, params string[] entries)
		{
			var iconMarkup = icon == null ? "" : "<i class=\"fas fa-fw fa-" + icon + "\"></i>";
			var buttons = entries.Select(entry =>
				"<button class=\"py-1 flex items-center justify-between hover:text-trueGray-800\"><span>" + entry + "</span>" + iconMarkup + "</button>");

			return Markup("<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\">" + string.Concat(buttons) + "</div>");
		}

		/// <summary>
		/// Optional settings are forwarded only when supplied. When isOpen, padding or iconLib is
		/// omitted, GridCardComponent keeps its own default for that parameter, and the skipped
		/// sequence number simply produces no frame.
		/// </summary>
		private static void AddGridCard(RenderTreeBuilder builder, string title, string icon, string iconColor, string count, RenderFragment content,
			bool? isOpen = null, bool? padding = null, string iconLib = null)
		{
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
			builder.AddAttribute(8, "Content", content);
			builder.CloseComponent();
		}

		/// <summary>
		/// Wraps a raw HTML string in a fragment that emits it through AddMarkupContent, which does
		/// not encode it. Every string reaching here must therefore already be well-formed markup.
		/// </summary>
		private static RenderFragment Markup(string html)
		{
			return content => content.AddMarkupContent(0, html);
		}
	}
}
