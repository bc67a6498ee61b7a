/*
 * Renders a fixed grid of process-journey columns in code: BuildRenderTree opens a scrollable
 * container and stacks rows of cards. Each row holds one 280-pixel column per step, so the cards
 * line up vertically under each step. Most rows are assembled as HTML strings by static helpers
 * (Row, Header and the various Markup and Card methods) and inserted with AddMarkupContent. Parts
 * that need live components or an event handler, namely the Tag badges and the Create invoice
 * buttons, are emitted through RenderTreeBuilder calls in the Build methods. All content comes
 * from static tables and the Items list, and nothing in the class changes them, so every render
 * produces the same tree.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Fluxor;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Features.ProcessOrchestrationJourneyFeature.Components
{
    [Authorize]
    public class MatrixComponent : ComponentBase
    {
        /// <summary>
        /// Min and max width are both pinned to 280px, so every column in every row has the same
        /// width and the rows stay aligned as a grid even when content differs.
        /// </summary>
        private const string ColumnClass = "bg-white w-full min-w-[280px] max-w-[280px]";
        /// <summary>
        /// Padded variant for cards whose content needs inner spacing; step cards and start buttons
        /// use the bare ColumnClass, and InputsOutputsCard adds its own vertical padding instead.
        /// </summary>
        private const string PaddedColumnClass = ColumnClass + " p-4";
        /// <summary>
        /// A blank padded column that fills a slot in the actions row, so each action card that
        /// follows still sits under its own step.
        /// </summary>
        private const string EmptyColumn = "<div class=\"" + PaddedColumnClass + "\"></div>";
        /// <summary>
        /// Appended by Header unless showMore is false; the button carries no handler.
        /// </summary>
        private const string ShowMoreButton = "<button class=\"text-xs font-normal text-trueGray-500 underline hover:no-underline flex-shrink-0\">Show more</button>";
        /// <summary>
        /// Prefix for the step images; each Steps entry appends its own file name to it.
        /// </summary>
        private const string StepImageBase = "https://assets-dev.example/shared/navigator/orchestration/";
        /// <summary>
        /// Base trigger address for the Create invoice buttons; the render tree appends RobotId and
        /// MachineId with a leading "&amp;", which relies on this base already containing a query
        /// string.
        /// </summary>
        private const string CreateInvoiceTrigger = "https://prod-133.westeurope.logic.azure.com/workflows/YOUR_WORKFLOW_ID/triggers/manual/paths/invoke?api-version=2016-06-01&sp=%2Ftriggers%2Fmanual%2Frun&sv=1.0&sig=YOUR_SIGNATURE";

        /// <summary>
        /// Overlay drawn over each step image: a centred play icon plus a bottom bar with left and
        /// right arrows and three dots. None of these buttons has a handler attached.
        /// </summary>
        private const string StepControls =
            "<button type=\"button\" class=\"text-white opacity-50 absolute inset-0 flex items-center justify-center text-center\"><i class=\"fas fa-3x fa-play-circle\"></i></button>"
            + "<div class=\"absolute inset-x-0 bottom-0 p-2 flex justify-between items-center\"><button type=\"button\" class=\"text-white\"><i class=\"fas fa-fw fa-chevron-left\"></i></button>"
            + "<div class=\"flex items-center space-x-2\"><button type=\"button\" class=\"rounded-full bg-white w-2 h-2\"></button>"
            + "<button type=\"button\" class=\"rounded-full bg-white w-1.5 h-1.5 opacity-50\"></button>"
            + "<button type=\"button\" class=\"rounded-full bg-white w-1.5 h-1.5 opacity-50\"></button></div>"
            + "<button type=\"button\" class=\"text-white\"><i class=\"fas fa-fw fa-chevron-right\"></i></button></div>";

        /// <summary>
        /// Card with a 42% progress strip, a title bar and an embedded frame; only the first
        /// actions card includes it, because only that call passes withCustomerRequestApp as true.
        /// </summary>
        private const string CustomerRequestApp =
            "<div class=\"relative overflow-hidden bg-trueGray-100 rounded flex flex-col\"><div class=\"absolute left-0 top-0 w-[42%] bg-amber-400 h-0.5\"></div>"
            + "<div class=\"px-2 py-2.5 flex items-center justify-between\"><div class=\"flex items-center space-x-2\"><i class=\"fas fa-fw fa-lg fa-file-invoice text-amber-400\"></i>"
            + "<span class=\"font-semibold text-sm leading-tight\">Customer request</span></div>"
            + "<div class=\"inline-flex items-center space-x-2\"><span class=\"text-xxs\">42%</span><i class=\"fas fa-fw fa-play\"></i></div></div>"
            + "<iframe class=\"w-full h-[280px]\" frameborder=\"0\" src=\"https://cloud.uipath.com/YOUR_ORGANIZATION/apps_/default/run/production/YOUR_APP_ID\"></iframe></div>";

        /// <summary>
        /// The same two attachment entries, repeated under every rule drawn by BuildRule.
        /// </summary>
        private const string Attachments =
            "<div class=\"grid grid-cols-1 divide-y divide-trueGray-200 text-trueGray-600 text-sm\"><button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-file-pdf text-trueGray-400\"></i>"
            + "<span>Name of Attachment</span></button>"
            + "<button class=\"flex py-1 px-2 items-center space-x-2 hover:bg-trueGray-100\"><i class=\"fas fa-fw fa-globe text-trueGray-400\"></i>"
            + "<span>Name of another Attachment</span></button></div>";

        /// <summary>
        /// One entry per column, in the same order as Steps. Width becomes the inline style width
        /// of the coloured fill and Label is the tooltip text; they are kept apart, so the last
        /// entry fills 1% of the track while its tooltip reads 0%.
        /// </summary>
        private static readonly (string Width, string Label, string Color)[] ProgressBars =
        {
            ("89%", "89%", "bg-green-500"),
            ("70%", "70%", "bg-green-500"),
            ("56%", "56%", "bg-amber-500"),
            ("40%", "40%", "bg-amber-500"),
            ("6%", "6%", "bg-red-500"),
            ("1%", "0%", "bg-trueGray-500"),
        };

        /// <summary>
        /// Source of the step cards; its Length also decides which cards get rounded top corners in
        /// BuildRenderTree.
        /// </summary>
        private static readonly (string Title, string Description, string Image)[] Steps =
        {
            (
                "Customer request",
                "The customer goes to the support page and logs in. He selects Create request. A dialog opens and he defines the name and the reason of his request. Supporting he uploads a few screenshots and describes them. He also uploads an error file. Then he confirms his information with the submit button.",
                StepImageBase + "customer-request.jpg"
            ),
            (
                "Transmit acknowledgement of receipt",
                "When the customer request is received, the system automatically sends a confirmation of receipt with a ticket number to the customer. Thus, the customer immediately receives feedback that His request has been received and he has a ticket number.",
                StepImageBase + "transmit.png"
            ),
            (
                "Process request and maintain data",
                "The customer service checks the request for completeness and understanding. If there are no queries, the ticket is classified and the customer is notified accordingly. If necessary, the request can be processed directly and thus closed.",
                StepImageBase + "process-request.jpg"
            ),
            (
                "Record suggestion for improvement",
                "The improvement suggestion is recorded in the idea backlog and prioritized by the product owners every 2 weeks. Depending on the potential, risk and effort, the idea is prioritized. Ideas from customers are an important tool to identify and fix software functionality gaps.",
                StepImageBase + "record.jpg"
            ),
            (
                "Answer technical question",
                "If the ticket is a technical question, it is implemented with existing knowledge articles or processed individually. It is always important that the customer feels understood and can do something with the answer from Customer Service. In some cases, the customer is also called directly.",
                StepImageBase + "answer.png"
            ),
            (
                "Bug created in the development system",
                "An interface is used to automatically create a bug in Azure DevOps from Zendesk. In Azure DevOps, the bug is then assigned to a team.",
                StepImageBase + "bug.png"
            ),
        };

        /// <summary>
        /// Per-column button colour, badge colour and status text; the last entry inverts the
        /// scheme with a grey button and a green badge.
        /// </summary>
        private static readonly (string ButtonColors, string BadgeColors, string Status)[] StartButtons =
        {
            ("text-white bg-green-500", "bg-black/10", "On time"),
            ("text-white bg-green-500", "bg-black/10", "On time"),
            ("text-white bg-amber-500", "bg-black/10", "Due"),
            ("text-white bg-amber-500", "bg-black/10", "Due"),
            ("text-white bg-red-500", "bg-black/10", "Overdue"),
            ("text-trueGray-800 bg-trueGray-300", "bg-green-500 text-white", "On time"),
        };

        /// <summary>
        /// One participant per column; Photo is an identifier inserted into the image source path,
        /// and StatusColor fills the small dot on the avatar's corner.
        /// </summary>
        private static readonly (string Photo, string StatusColor, string Name, string Role)[] Participants =
        {
            ("s2OisyY9YGU", "bg-emerald-500", "Jonas Weber", "Customer"),
            ("1w9I6H4aftw", "bg-red-500", "Lena Hoffmann", "Customer Service"),
            ("1w9I6H4aftw", "bg-red-500", "Lena Hoffmann", "Customer Service"),
            ("1w9I6H4aftw", "bg-red-500", "Lena Hoffmann", "Customer Service"),
            ("1w9I6H4aftw", "bg-red-500", "Lena Hoffmann", "Customer Service"),
            ("iFgRcqHznqg", "bg-amber-500", "Tomas Berg", "Developer 3rd Level"),
        };

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// BuildRenderTree reads only the number of entries here. That count sets how many rules,
        /// KPI and performance cards are drawn; the titles, texts, images, colours and labels are
        /// not read anywhere in this class. With six entries those rows have six columns, matching
        /// the six steps.
        /// </summary>
        private List<(string Title, string Content, string Image, string Color, string ConformanceLabel)> Items { get; set; } = new List<(string Title, string Content, string Image, string Color, string ConformanceLabel)>
        {
            (
                "Customer request",
                "Ich habe mich am Wochenende mit einem neuen Auto beschäftigt. Die Idee ist, ein Elektroauto zu kaufen. Natürlich sind wir uns unsicher, ob die Batterien wirklich nachhaltig sind und wie viel wir sparen, wenn wir so ein Auto kaufen…",
                "https://assets.example/shared/i3%20Laden.jpg",
                "green",
                "On time"
            ),
            (
                "Verschiedene Videos über Elektroautos angeschaut",
                "Ich schaue mir verschiedene Videos über den neuen IXVIVAN iX3 an. Für mich ist es wichtig, ein paar neutrale Videos zu haben, die mir ein Bild von den Vor- und Nachteilen geben. ",
                "https://assets.example/shared/Youtube%20IXVIVAN%20klein.jpg",
                "green",
                "On time"
            ),
            (
                "Konfiguration eines Elektroautos bei IXVIVAN",
                "Auf der IXVIVAN-Seite öffne ich den Konfigurator für das Modell. Die Konfiguration macht Spaß, weil ich das umgebaute Fahrzeug direkt sehen kann. Auch die Auswahlmöglichkeiten sind gut. Leider finde ich den Preis für viele Extras zu hoch. Am Ende wird das Auto ziemlich teuer.",
                "https://assets.example/shared/IXVIVAN%20Configurator%20JM.jpg",
                "amber",
                "Due"
            ),
            (
                "IXVIVAN Konfiguration auf myIXVIVAN hochgeladen",
                "Ich habe die Konfiguration abgeschlossen. IXVIVAN bietet mir an, die Daten in der Cloud \"MeinIXVIVAN\" zu speichern, sowie den Konfigurationscode per E-Mail zu versenden. Beim Einloggen in die MeinIXVIVAN-Umgebung musste ich erst mühsam das Passwort…",
                "https://assets.example/shared/IXVIVAN%20Login.jpg",
                "amber",
                "Due"
            ),
            (
                "Telefongespräch mit Händler",
                "Ich war ein wenig überrascht. Ein IXVIVAN-Mitarbeiter hat sich telefonisch bei mir gemeldet, obwohl ich bereits einen Ansprechpartner in der IXVIVAN-Niederlassung habe. Ich habe dem Kollegen klar gemacht, dass wir sehr gut betreut werden.",
                "https://assets.example/shared/IXVIVAN-Muenchen-Kontaktanfrage.jpg_1758632412.jpg",
                "red",
                "Overdue"
            ),
            (
                "Abholung in der IXVIVAN-Welt",
                "Angekommen in der IXVIVAN-Welt habe ich den Abholservice gesucht. Oben in der Autoabholung wurde ich sehr freundlich empfangen. Nach der ersten Erfassung der Daten wurde ich gebeten in der Launch zu frühstücken. Auch hier war der Service…",
                "https://assets.example/shared/IXVIVAN%20Welt%20i3-small_CJ.jpg",
                "trueGray",
                "On time"
            ),
        };

        /// <summary>
        /// Every OpenElement and OpenComponent must be matched by a close in the same order, or the
        /// tree nests wrongly. Sequence numbers are constants tied to each call site and repeat on
        /// every loop iteration, which lets the renderer match repeated frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer container scrolls when the fixed-width columns exceed the available space; the
            // inner flex column stacks the row groups with a small vertical gap.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-full overflow-auto");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex flex-col gap-y-2.5 pb-20 pt-8");

            // The first four rows (progress bars, steps, start buttons, participants) sit in their
            // own group with a tighter gap, so they read as one header block.
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "flex flex-col gap-y-0.5");
            // Row concatenates one progress bar string per column and wraps them in a single flex
            // row.
            builder.AddMarkupContent(6, Row(ProgressBars.Select(ProgressBarMarkup)));
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "flex gap-x-1");
            for (var index = 0; index < Steps.Length; index++)
            {
                // Chooses rounded corners by position: with six steps, index 0 gets "
                // rounded-tl-md", index 5 gets " rounded-tr-md", and indexes 1 to 4 get an empty
                // string. The leading space is needed because the value is appended directly to
                // the class string. With a single step, index 0 is both first and last, but only
                // the first test applies.
                var corner = index == 0 ? " rounded-tl-md" : index == Steps.Length - 1 ? " rounded-tr-md" : string.Empty;
                BuildStepCard(builder, Steps[index], corner);
            }
            // Closes the step row opened above; the next two rows are still inside the header
            // group.
            builder.CloseElement();
            builder.AddMarkupContent(9, Row(StartButtons.Select(StartButtonMarkup)));
            builder.AddMarkupContent(10, Row(Participants.Select(ParticipantMarkup)));
            // Closes the header group opened for the first four rows.
            builder.CloseElement();

            // Actions row with six slots: a card, three blanks, a card and one blank, so the
            // second card sits under the fifth step.
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "flex gap-x-1");
            // Each card gets its own robot and machine parameters appended to the trigger. The
            // first card shows an 81% strip and includes the embedded request app.
            BuildActionsCard(builder, CreateInvoiceTrigger + "&RobotId=ROBOT_ID_1&MachineId=MACHINE_ID_1", "w-[81%]", "81%", true);
            builder.AddMarkupContent(13, EmptyColumn + EmptyColumn + EmptyColumn);
            // Second card: the strip class is "w-[0%]", so no green line is visible, and the label
            // reads 0%.
            BuildActionsCard(builder, CreateInvoiceTrigger + "&RobotId=ROBOT_ID_2&MachineId=MACHINE_ID_2", "w-[0%]", "0%", false);
            builder.AddMarkupContent(14, EmptyColumn);
            builder.CloseElement();

            // Each card's count argument is shown in its header as written and is not derived from
            // the number of rows passed. Rows appear in argument order; an optional second
            // argument becomes a caption under the caret.
            builder.AddMarkupContent(15, Row(new[]
            {
                InputsOutputsCard(4,
                    Input("Customer E-Mail", "received"),
                    Input("Customer Name", "received"),
                    Input("Customer request", "created"),
                    Output("Ticket ID", "created")),
                InputsOutputsCard(2,
                    Input("Customer request"),
                    Output("Ticket ID")),
                InputsOutputsCard(5,
                    Input("Customer ID", "created"),
                    Input("Customer Name"),
                    Input("Customer request"),
                    Input("Ticket ID"),
                    Output("Customer request")),
                InputsOutputsCard(5,
                    Input("Customer ID"),
                    Input("Customer Name"),
                    Input("Customer request"),
                    Output("Customer request communication", "created"),
                    Output("Suggestion for improvement", "created")),
                InputsOutputsCard(5,
                    Input("Customer ID"),
                    Input("Customer Name"),
                    Input("Customer request"),
                    Output("Customer request communication")),
                InputsOutputsCard(5,
                    Input("Customer ID"),
                    Input("Customer Name"),
                    Input("Customer request"),
                    Output("BUG", "created")),
            }));

            // Only the first applications card keeps the Show more button and shows a count of 5;
            // the others pass showMore false and a count of 1.
            builder.AddMarkupContent(16, Row(new[]
            {
                ApplicationsCard(5, true,
                    Application("Process Navigator", "fa-play"),
                    Application("App: Create Invoice", "fa-user-robot"),
                    Application("App: Customer Request", "fa-user-robot"),
                    Application("UiPath Platform", "fa-link"),
                    Application("Zendesk", "fa-link")),
                ApplicationsCard(1, false,
                    Application("Zendesk", "fa-link")),
                ApplicationsCard(1, false,
                    Application("Zendesk", "fa-link")),
                ApplicationsCard(1, false,
                    Application("Azure DevOps", "fa-link")),
                ApplicationsCard(1, false,
                    Application("App: Create Invoice", "fa-user-robot")),
                ApplicationsCard(1, false,
                    Application("Azure DevOps", "fa-link"),
                    Application("Zendesk", "fa-link")),
            }));

            // The last three rows each loop over Items only to produce one identical card per
            // entry; the loop variable is discarded.
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "flex gap-x-1");
            foreach (var _ in Items)
            {
                // Rules cards go through the builder rather than a markup string, because each
                // rule contains a Tag component.
                BuildRulesCard(builder);
            }
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "flex gap-x-1");
            foreach (var _ in Items)
            {
                // KPI cards need no component or handler, so each one is inserted as a markup
                // string.
                builder.AddMarkupContent(21, KpiCard());
            }
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "flex gap-x-1");
            foreach (var _ in Items)
            {
                // The performance cards follow the same pattern: one identical markup card per
                // Items entry.
                builder.AddMarkupContent(24, PerformanceCard());
            }
            builder.CloseElement();

            // These two closes end the inner flex column and the scrolling container, in reverse
            // order of opening.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one step column. It opens the column with its corner classes and adds the image
        /// with a dark gradient. It places a Tag at the top left with a fixed title, overlays the
        /// carousel controls, and closes with the step title and description.
        /// </summary>
        private static void BuildStepCard(RenderTreeBuilder builder, (string Title, string Description, string Image) step, string corner)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ColumnClass + " overflow-hidden" + corner);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "relative overflow-hidden w-full h-48");
            // The gradient darkens the lower half of the image, where the white overlay arrows and
            // dots are drawn.
            builder.AddMarkupContent(4, $"<img class=\"object-cover w-full h-full\" src=\"{step.Image}\">"
                + "<div class=\"absolute inset-x-0 h-1/2 bottom-0 bg-gradient-to-t from-black to-transparent\"></div>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "absolute top-4 left-4");
            // Parameters are set by name, so these strings must match the Tag component's
            // parameter names; every step card gets the same grey tag and title.
            builder.OpenComponent<Tag>(7);
            builder.AddComponentParameter(8, "Color", "trueGray");
            builder.AddComponentParameter(9, "Title", "Wertschöpfend");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(10, StepControls);
            builder.CloseElement();
            // The title is clamped to two lines and the description to six, keeping card heights
            // similar across columns.
            builder.AddMarkupContent(11, $"<div class=\"p-4\"><h3 class=\"font-bold line-clamp-2 leading-tight mb-2\">{step.Title}</h3>"
                + $"<p class=\"text-sm text-trueGray-500 line-clamp-6\">{step.Description}</p></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Instance method, unlike the other builders, because the click handler uses the injected
        /// NavigationService. progressWidth is a width class such as "w-[81%]" for the green strip,
        /// while progress is the text label beside the play icon.
        /// </summary>
        private void BuildActionsCard(RenderTreeBuilder builder, string trigger, string progressWidth, string progress, bool withCustomerRequestApp)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", PaddedColumnClass);
            builder.AddMarkupContent(2, Header("mb-2", "fa-cog text-blue-600", "Actions", 3));
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "space-y-1");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "class", "relative overflow-hidden bg-blue-600 hover:bg-blue-700 text-white rounded px-2 py-2.5 flex w-full items-center justify-between transition-all duration-300");
            // The lambda captures this call's trigger, so each button navigates to its own
            // address. Passing this as the receiver lets the component be notified after the
            // handler runs.
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToExternal(trigger, true)));
            builder.AddMarkupContent(8, $"<div class=\"absolute left-0 top-0 {progressWidth} bg-green-500 h-0.5\"></div>"
                + "<div class=\"flex items-center space-x-2\"><i class=\"fas fa-fw fa-lg fa-user-robot text-green-300\"></i><span class=\"font-semibold text-sm leading-tight\">Create invoice</span></div>"
                + $"<div class=\"inline-flex items-center space-x-2\"><span class=\"text-xxs\">{progress}</span><i class=\"fas fa-fw fa-play\"></i></div>");
            builder.CloseElement();
            // Only the first actions card passes true, so only it includes the embedded request
            // app below its button.
            if (withCustomerRequestApp)
            {
                builder.AddMarkupContent(9, CustomerRequestApp);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Rules card with a header count of 2 and two rules, each drawn with its own Tag and the
        /// shared attachments list.
        /// </summary>
        private static void BuildRulesCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", PaddedColumnClass);
            builder.AddMarkupContent(2, Header("mb-2", "fa-file text-trueGray-500", "Rules to be observed", 2));
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "space-y-1");
            BuildRule(builder, "Guideline 01", "yellow", "Template");
            BuildRule(builder, "Rule 02", "trueGray", "Guideline");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// One rule box: the name on the left and a Tag with the given colour and title on the
        /// right, followed by the attachments.
        /// </summary>
        private static void BuildRule(RenderTreeBuilder builder, string name, string tagColor, string tagTitle)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "rounded ring-1 ring-inset ring-trueGray-200 outline-none overflow-hidden");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex items-center justify-between mb-1 pt-2 px-2");
            builder.AddMarkupContent(4, $"<span class=\"font-medium text-sm\">{name}</span>");
            builder.OpenComponent<Tag>(5);
            builder.AddComponentParameter(6, "Color", tagColor);
            builder.AddComponentParameter(7, "Title", tagTitle);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(8, Attachments);
            builder.CloseElement();
        }

        private static string Row(IEnumerable<string> columns)
        {
            // string.Concat enumerates the lazy Select sequences exactly once; an empty sequence
            // still yields an empty flex row.
            return "<div class=\"flex gap-x-1\">" + string.Concat(columns) + "</div>";
        }

        /// <summary>
        /// Builds the label row used by every card. A count of 3 adds " (3)" in grey after the
        /// title, while a null count adds nothing. showMore appends ShowMoreButton and defaults to
        /// true.
        /// </summary>
        private static string Header(string spacing, string icon, string title, int? count = null, bool showMore = true)
        {
            var counter = count.HasValue ? $" <span class=\"text-trueGray-500 text-xs\">({count})</span>" : string.Empty;
            var more = showMore ? ShowMoreButton : string.Empty;
            return $"<div class=\"flex items-end justify-between {spacing}\"><label class=\"font-semibold text-sm text-trueGray-800 inline-flex items-center space-x-1\"><i class=\"fa-duotone fa-fw fa-lg {icon}\"></i>"
                + $"<span>{title}{counter}</span></label>{more}</div>";
        }

        private static string ProgressBarMarkup((string Width, string Label, string Color) bar)
        {
            // A grey track with a coloured fill whose width comes from bar.Width. The tooltip is
            // anchored to the fill's right edge and shifted half its width, so for "89%" the label
            // sits centred over the point 89% along the track.
            return $"<div class=\"bg-trueGray-300 w-full min-w-[280px] max-w-[280px] h-2 rounded-full\"><div class=\"relative h-full rounded-full {bar.Color}\" style=\"width: {bar.Width}\">"
                + "<div role=\"tooltip\" class=\"inline-block absolute bottom-full right-0 -translate-y-2 translate-x-1/2 z-[1] py-0.5 px-1 text-xxs font-medium text-white bg-trueGray-800 rounded-sm shadow-sm\">"
                + $"<span class=\"whitespace-nowrap relative z-[1]\">{bar.Label}</span>"
                + "<div class=\"absolute left-1/2 -translate-x-1/2 rotate-45 -bottom-0.5 w-2 h-2 bg-trueGray-800 z-0\"></div></div></div></div>";
        }

        private static string StartButtonMarkup((string ButtonColors, string BadgeColors, string Status) start)
        {
            // The status badge takes the entry's colour classes; the button text is the same in
            // every column.
            return $"<div class=\"{ColumnClass}\"><button class=\"flex w-full px-4 py-2 items-center justify-between {start.ButtonColors}\"><span class=\"font-semibold\">Start Processes</span>"
                + $"<div class=\"flex items-center space-x-2\"><span class=\"rounded text-xs px-1.5 py-0.5 {start.BadgeColors}\">{start.Status}</span>"
                + "<i class=\"fas fa-fw fa-play\"></i></div></button></div>";
        }

        private static string ParticipantMarkup((string Photo, string StatusColor, string Name, string Role) participant)
        {
            // Each column shows a Participants header with no count and exactly one person. The
            // photo identifier is placed in the image path with a 100x100 size, and the trailing
            // "R" box appears for every participant.
            return $"<div class=\"{PaddedColumnClass}\">" + Header("mb-4", "fa-users text-yellow-500", "Participants")
                + "<div class=\"flex flex-col gap-2\"><a class=\"flex items-center justify-between space-x-2\"><div class=\"flex items-center justify-between space-x-2 overflow-hidden\"><div class=\"relative\">"
                + $"<div class=\"flex items-center justify-center flex-shrink-0 rounded-full w-12 h-12 bg-trueGray-100 overflow-hidden\"><img src=\"https://source.unsplash.com/{participant.Photo}/100x100/\"></div>"
                + $"<div class=\"absolute right-0 top-0 w-3 h-3 rounded-full {participant.StatusColor} border-2 border-white\"></div></div>"
                + $"<div class=\"flex flex-col overflow-hidden\"><p class=\"font-semibold truncate text-sm\">{participant.Name}</p>"
                + $"<span class=\"block text-sm leading-tight truncate text-trueGray-500\">{participant.Role}</span></div></div>"
                + "<div class=\"flex-shrink-0 text-sm w-6 h-6 rounded bg-blue-100 text-blue-600 inline-flex items-center justify-center\"><span>R</span></div></a></div></div>";
        }

        private static string InputsOutputsCard(int count, params string[] rows)
        {
            // Top and bottom padding are set here, and the header gets its own horizontal padding
            // because the column class used has none.
            return $"<div class=\"{ColumnClass} pt-4 pb-2\">" + Header("mb-4 px-4", "fa-arrow-right-from-line text-blue-600", "Inputs / Outputs", count)
                + "<div class=\"my-2 space-y-3\">" + string.Concat(rows) + "</div></div>";
        }

        /// <summary>
        /// An input row shows the caret, with its optional caption, in the left third, the name in
        /// the middle third and a blank right third; Output mirrors this layout.
        /// </summary>
        private static string Input(string name, string caption = null)
        {
            return InputOutputRow(Caret(caption), name, "<div class=\"w-1/3\"></div>");
        }

        private static string Output(string name, string caption = null)
        {
            return InputOutputRow("<div class=\"w-1/3\"></div>", name, Caret(caption));
        }

        private static string InputOutputRow(string left, string name, string right)
        {
            // A one-pixel line is absolutely positioned across the whole row, and the caret and
            // name boxes are raised with z-[1], so the line appears to run behind them. The title
            // attribute holds the full name for when the visible text is truncated.
            return "<div class=\"relative flex items-center justify-around\"><div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>"
                + left
                + $"<div class=\"w-1/3 relative z-[1] text-xs px-1 h-5 rounded bg-trueGray-200 text-trueGray-600 inline-flex items-center justify-center\"><span class=\"truncate\" title=\"{name}\">{name}</span></div>"
                + right + "</div>";
        }

        private static string Caret(string caption)
        {
            // A null caption yields only the caret icon; otherwise the caption is placed just
            // below the icon and truncated to the third's width.
            var label = caption == null
                ? string.Empty
                : $"<span class=\"absolute top-full -translate-y-1/3 text-xxs inline-flex justify-center w-full overflow-hidden px-1\"><span class=\"truncate\">{caption}</span></span>";
            return "<div class=\"w-1/3 relative z-[1] px-1 flex flex-col items-center justify-center text-trueGray-600\"><i class=\"fas fa-caret-right\"></i>" + label + "</div>";
        }

        private static string ApplicationsCard(int count, bool showMore, params string[] applications)
        {
            // The count and showMore flag are passed straight to Header, and the application
            // buttons follow in argument order.
            return $"<div class=\"{PaddedColumnClass}\">" + Header("mb-2", "fa-box text-sky-500", "Applications", count, showMore)
                + "<div class=\"space-y-1\">" + string.Concat(applications) + "</div></div>";
        }

        private static string Application(string name, string icon)
        {
            // Buttons carry no handler; icon is a Font Awesome class name appended after fa-fw.
            return "<button class=\"text-sky-500 rounded p-2 flex w-full items-center justify-between transition-all duration-300 ring-1 ring-inset ring-trueGray-200 outline-none hover:ring-trueGray-400 focus:ring-2 focus:!ring-trueGray-800\">"
                + $"<span class=\"font-medium text-sm\">{name}</span><i class=\"fas fa-fw {icon}\"></i></button>";
        }

        private static string KpiCard()
        {
            // Every KPI card shows the same two bars, target and actual, with fixed values and a
            // header count of 5.
            return $"<div class=\"{PaddedColumnClass}\">" + Header("mb-2", "fa-gauge-simple-high text-amber-700", "KPI", 5)
                + "<div class=\"space-y-1\"><div class=\"rounded bg-trueGray-100 overflow-hidden\"><div class=\"relative flex justify-around px-2 pt-4 pb-1\">"
                + KpiBar("4rem", "bg-amber-500", "$ 4.50", "Target value")
                + KpiBar("7rem", "bg-blue-600", "$ 8.00", "Actual value")
                + "</div><button class=\"flex w-full items-center justify-between p-2 bg-trueGray-200 text-trueGray-600 text-sm\"><span class=\"font-medium\">Cost per risk calculation</span>"
                + "<i class=\"fas fa-fw fa-link\"></i></button></div></div></div>";
        }

        private static string KpiBar(string height, string color, string value, string label)
        {
            // The bar height comes from the inline style, for example 4rem for target and 7rem for
            // actual. justify-end keeps both bars bottom-aligned, so the taller one rises above
            // the other.
            return "<div class=\"cursor-pointer transition-all relative flex flex-col justify-end items-center\">"
                + $"<div style=\"height: {height};\" class=\"flex items-start justify-center rounded-t w-full p-1 {color}\"><span class=\"text-white text-xs font-medium\">{value}</span></div>"
                + $"<span class=\"text-xxs whitespace-nowrap text-trueGray-500\">{label}</span></div>";
        }

        private static string PerformanceCard()
        {
            // The header is built without a count; the thumbnail is loaded from an
            // application-relative path, and the link button beneath it has no handler.
            return $"<div class=\"{PaddedColumnClass}\">" + Header("mb-2", "fa-gauge-simple-high text-amber-700", "Process performance")
                + "<div class=\"space-y-1\"><div class=\"rounded bg-trueGray-100 overflow-hidden\"><div class=\"relative overflow-hidden rounded-t\"><img class=\"object-cover w-full h-full\" src=\"/assets/images/orchestration-process-thumb.jpg\"></div>"
                + "<button class=\"flex w-full items-center justify-between p-2 bg-trueGray-200 text-trueGray-600 text-sm\"><span class=\"font-medium\">Process mining analytics</span>"
                + "<i class=\"fas fa-fw fa-link\"></i></button></div></div></div>";
        }
    }
}
