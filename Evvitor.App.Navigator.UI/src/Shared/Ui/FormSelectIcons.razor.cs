/*
 * Renders an icon picker as a dropdown. The toggle button shows either a localized prompt or the
 * currently chosen icon, and the dropdown lists a fixed table of label and icon-class pairs.
 * Clicking an entry sends that entry's CSS class string to OnValueChange. The component never
 * stores the choice itself, so the parent must pass the new string back through Value before the
 * toggle shows it. Markup is built by hand on RenderTreeBuilder, and the sequence numbers are
 * spread across the two fragment methods so that each source location keeps its own fixed number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class FormSelectIcons : ComponentBase {
   /// <summary>
   /// Receives the full class string of the clicked entry, such as "fad fa-book", and not its
   /// label.
   /// </summary>
   [Parameter]
   public EventCallback<string> OnValueChange { get; init; }
   /// <summary>
   /// Holds a CSS class string that is appended unchanged to the toggle icon's class. A null, empty
   /// or whitespace value makes the toggle show the localized prompt instead.
   /// </summary>
   [Parameter]
   public string Value { get; init; }
   [Parameter]
   public string Name { get; set; }

   [Inject] private IDateService DateService { get; set; }
   [Inject] private INavigationService NavigationService { get; set; }
   [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

   [Inject] private IDispatcher Dispatcher { get; set; }

   /// <summary>
   /// The list order is the display order. Each label is shown as text and each icon string is
   /// appended to "fa-lg fa-fw ", so ("book", "fad fa-book") renders class "fa-lg fa-fw fad
   /// fa-book" and emits "fad fa-book" on click. Prefixes such as "fad", "fas", "fak" and "fa-kit"
   /// are passed through as written.
   /// </summary>
   private List<(string label, string icon)> Items { get; } = new() {
      ("Celonis", "fa-kit fa-evvitor-celonis"),
      ("address-book", "fad fa-address-book"),
      ("address-card", "fad fa-address-card"),
      ("arrows-spin", "fad fa-arrows-spin"),
      ("arrows-to-dot", "fad fa-arrows-to-dot"),
      ("arrows-to-eye", "fad fa-arrows-to-eye"),
      ("badge", "fad fa-badge"),
      ("badge-check", "fad fa-badge-check"),
      ("badge-dollar", "fad fa-badge-dollar"),
      ("badge-percent", "fad fa-badge-percent"),
      ("bars-progress", "fad fa-bars-progress"),
      ("bars-staggered", "fad fa-bars-staggered"),
      ("book", "fad fa-book"),
      ("book-section", "fad fa-book-section"),
      ("box-archive", "fad fa-box-archive"),
      ("boxes-packing", "fad fa-boxes-packing"),
      ("briefcase", "fad fa-briefcase"),
      ("briefcase-blank", "fad fa-briefcase-blank"),
      ("building", "fad fa-building"),
      ("bullhorn", "fad fa-bullhorn"),
      ("bullseye", "fad fa-bullseye"),
      ("business-time", "fad fa-business-time"),
      ("cabinet-filing", "fad fa-cabinet-filing"),
      ("cake-candles", "fad fa-cake-candles"),
      ("calculator", "fad fa-calculator"),
      ("calendar", "fad fa-calendar"),
      ("calendar-days", "fad fa-calendar-days"),
      ("certificate", "fad fa-certificate"),
      ("chart-line", "fad fa-chart-line"),
      ("chart-line-down", "fad fa-chart-line-down"),
      ("chart-line-up", "fad fa-chart-line-up"),
      ("chart-pie", "fad fa-chart-pie"),
      ("chart-pyramid", "fad fa-chart-pyramid"),
      ("chart-simple", "fad fa-chart-simple"),
      ("chart-tree-map", "fad fa-chart-tree-map"),
      ("chart-user", "fad fa-chart-user"),
      ("circle-info", "fad fa-circle-info"),
      ("city", "fad fa-city"),
      ("clipboard", "fad fa-clipboard"),
      ("clipboard-list", "fad fa-clipboard-list"),
      ("cloud-word", "fad fa-cloud-word"),
      ("coffee-pot", "fad fa-coffee-pot"),
      ("compass", "fad fa-compass"),
      ("copy", "fad fa-copy"),
      ("copyright", "fad fa-copyright"),
      ("diagram-venn", "fad fa-diagram-venn"),
      ("envelope", "fad fa-envelope"),
      ("envelope-dot", "fad fa-envelope-dot"),
      ("envelope-open", "fad fa-envelope-open"),
      ("envelopes", "fad fa-envelopes"),
      ("eraser", "fad fa-eraser"),
      ("eye", "fad fa-eye"),
      ("fax", "fad fa-fax"),
      ("file", "fad fa-file"),
      ("file-chart-pie", "fad fa-file-chart-pie"),
      ("file-circle-info", "fad fa-file-circle-info"),
      ("file-lines", "fad fa-file-lines"),
      ("file-user", "fad fa-file-user"),
      ("floppy-disk", "fad fa-floppy-disk"),
      ("folder", "fad fa-folder"),
      ("folder-arrow-up", "fad fa-folder-arrow-up"),
      ("folder-minus", "fad fa-folder-minus"),
      ("folder-open", "fad fa-folder-open"),
      ("folder-plus", "fad fa-folder-plus"),
      ("folders", "fad fa-folders"),
      ("folder-tree", "fad fa-folder-tree"),
      ("folder-xmark", "fad fa-folder-xmark"),
      ("glasses", "fad fa-glasses"),
      ("globe", "fad fa-globe"),
      ("highlighter", "fad fa-highlighter"),
      ("house-laptop", "fad fa-house-laptop"),
      ("inboxes", "fad fa-inboxes"),
      ("inbox-full", "fad fa-inbox-full"),
      ("industry", "fad fa-industry"),
      ("info", "fad fa-info"),
      ("keynote", "fad fa-keynote"),
      ("lamp-desk", "fad fa-lamp-desk"),
      ("landmark", "fad fa-landmark"),
      ("laptop-file", "fad fa-laptop-file"),
      ("left-to-line", "fad fa-duotone fa-left-to-line"),
      ("list-check", "fad fa-list-check"),
      ("list-dropdown", "fad fa-list-dropdown"),
      ("list-radio", "fad fa-list-radio"),
      ("list-timeline", "fad fa-list-timeline"),
      ("list-tree", "fad fa-list-tree"),
      ("marker", "fad fa-marker"),
      ("memo-circle-info", "fad fa-memo-circle-info"),
      ("message-pen", "fas fa-message-pen"),
      ("money-check-pen", "fad fa-money-check-pen"),
      ("mug-saucer", "fad fa-mug-saucer"),
      ("network-wired", "fad fa-network-wired"),
      ("notebook", "fad fa-notebook"),
      ("note-sticky", "fad fa-note-sticky"),
      ("paperclip", "fad fa-paperclip"),
      ("paste", "fad fa-paste"),
      ("pen", "fad fa-pen"),
      ("pencil", "fad fa-pencil"),
      ("pen-clip", "fad fa-pen-clip"),
      ("pen-fancy", "fad fa-pen-fancy"),
      ("pen-nib", "fad fa-pen-nib"),
      ("pen-nib-slash", "fad fa-pen-nib-slash"),
      ("pen-to-square", "fad fa-pen-to-square"),
      ("percent", "fad fa-percent"),
      ("phone", "fad fa-phone"),
      ("phone-flip", "fad fa-phone-flip"),
      ("phone-intercom", "fad fa-phone-intercom"),
      ("phone-office", "fad fa-phone-office"),
      ("phone-slash", "fad fa-phone-slash"),
      ("phone-volume", "fad fa-phone-volume"),
      ("podium", "fad fa-podium"),
      ("print", "fad fa-print"),
      ("print-slash", "fad fa-print-slash"),
      ("projector", "fad fa-projector"),
      ("rectangle-pro", "fad fa-rectangle-pro"),
      ("registered", "fad fa-registered"),
      ("router", "fad fa-router"),
      ("scale-balanced", "fad fa-scale-balanced"),
      ("scanner-image", "fad fa-scanner-image"),
      ("scissors", "fad fa-scissors"),
      ("screwdriver-wrench", "fas fa-screwdriver-wrench"),
      ("shredder", "fad fa-shredder"),
      ("signature", "fad fa-signature"),
      ("signature-lock", "fad fa-signature-lock"),
      ("signature-slash", "fad fa-signature-slash"),
      ("sitemap", "fad fa-sitemap"),
      ("slot-machine", "fad fa-slot-machine"),
      ("socks", "fad fa-socks"),
      ("square-envelope", "fad fa-square-envelope"),
      ("square-info", "fad fa-square-info"),
      ("square-kanban", "fad fa-square-kanban"),
      ("square-pen", "fad fa-square-pen"),
      ("square-phone", "fad fa-square-phone"),
      ("stapler", "fad fa-stapler"),
      ("Evvitor", "fak fa-evvitor-logo"),
      ("table", "fad fa-table"),
      ("table-columns", "fad fa-table-columns"),
      ("table-layout", "fad fa-table-layout"),
      ("table-pivot", "fad fa-table-pivot"),
      ("table-rows", "fad fa-table-rows"),
      ("table-tree", "fad fa-table-tree"),
      ("tag", "fad fa-tag"),
      ("tags", "fad fa-tags"),
      ("thumbtack", "fad fa-thumbtack"),
      ("timeline", "fad fa-timeline"),
      ("timeline-arrow", "fad fa-timeline-arrow"),
      ("trademark", "fad fa-trademark"),
      ("user-headset", "fad fa-user-headset"),
      ("user-tie-hair", "fad fa-user-tie-hair"),
      ("vault", "fad fa-vault"),
      ("wallet", "fad fa-wallet")
   };

   /// <summary>
   /// Forwards the chosen class string to the parent and awaits its handler. If the parent bound no
   /// handler, the default EventCallback does nothing and the click has no effect.
   /// </summary>
   private async Task ChangeValue(string newValue) {
      await OnValueChange.InvokeAsync(newValue);
   }

   /// <summary>
   /// The toggle uses sequence numbers 3 to 13 and the content uses 15 to 26. That is why the
   /// Content attribute here jumps to 14: no number is reused between this method and the two
   /// fragments it hands over.
   /// </summary>
   protected override void BuildRenderTree(RenderTreeBuilder builder) {
      builder.OpenComponent<Evvitor.Base.Components.Dropdown>(0);
      builder.AddComponentParameter(1, "HideOnClick", true);
      // AddAttribute takes an object value, so the method group must be cast to RenderFragment
      // explicitly before it can be passed as the Dropdown's Toggle parameter.
      builder.AddAttribute(2, "Toggle", (RenderFragment)RenderToggle);
      builder.AddAttribute(14, "Content", (RenderFragment)RenderContent);
      builder.CloseComponent();
   }

   private void RenderToggle(RenderTreeBuilder builder) {
      builder.OpenElement(3, "button");
      builder.AddAttribute(4, "data-id", "formselecticon");
      builder.AddAttribute(5, "name", "icon");
      builder.AddAttribute(6, "type", "button");
      builder.AddAttribute(7, "class", "mt-1 text-left inline-flex justify-between items-center w-full pl-3 pr-3 py-2 text-base bg-trueGray-200 border-2 border-transparent focus:outline-none focus:ring-1 focus:ring-blue-600 focus:border-blue-600 sm:text-sm rounded-md");
      // This branch picks between prompt and icon. For example, Value "fad fa-tag" yields an i
      // element with class "fa-lg fa-fw fad fa-tag", while null or "   " yields the localized
      // "Widget_SelectIcon" text.
      if (string.IsNullOrWhiteSpace(Value)) {
         builder.OpenElement(8, "span");
         builder.AddContent(9, Localizer["Widget_SelectIcon"].Value);
         builder.CloseElement();
      }
      else {
         // Only the icon is rendered here, not the matching label from Items. The toggle therefore
         // shows a bare icon even when the value came from a labelled entry.
         builder.OpenElement(10, "span");
         builder.OpenElement(11, "i");
         builder.AddAttribute(12, "class", "fa-lg fa-fw " + Value);
         builder.CloseElement();
         builder.CloseElement();
      }
      // The chevron is added after either branch, so it always sits at the right edge of the
      // toggle button.
      builder.AddMarkupContent(13, "<i class=\"text-trueGray-500 fas fa-angle-down\"></i>");
      builder.CloseElement();
   }

   private void RenderContent(RenderTreeBuilder builder) {
      builder.OpenElement(15, "ul");
      builder.AddAttribute(16, "class", "w-full mt-2 max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-500");
      // Produces one li per Items entry, in list order. All rows share sequence numbers 17 to 26,
      // which the diff matches by position because no key is set.
      foreach (var item in Items) {
         builder.OpenElement(17, "li");
         builder.AddAttribute(18, "class", "relative cursor-pointer pl-2 pr-4 py-1.5 hover:bg-trueGray-100 transition-colors");
         // The lambda captures the foreach variable. C# gives each iteration its own copy of that
         // variable, so each row emits its own icon string rather than the last one in the list.
         builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeValue(item.icon)));
         builder.OpenElement(20, "div");
         builder.AddAttribute(21, "class", "w-5 h-5 mr-2 inline-flex justify-center items-center text-trueGray-800");
         builder.OpenElement(22, "i");
         builder.AddAttribute(23, "class", "fa-lg fa-fw " + item.icon);
         builder.CloseElement();
         builder.CloseElement();
         // Emits whitespace text between the icon box and the label so the two inline elements are
         // separated as in markup.
         builder.AddMarkupContent(24, "\r\n                    ");
         builder.OpenElement(25, "span");
         builder.AddContent(26, item.label);
         builder.CloseElement();
         builder.CloseElement();
      }
      builder.CloseElement();
   }
}
