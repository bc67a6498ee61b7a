/*
 * Renders one release-history entry as a card. The card holds a type icon, the element name with a
 * state line and one tag per change type, a version tag, and an optional reason for revision.
 * Below that is a vertical timeline: the responsible person releasing, each quality manager
 * approving, and the author editing between the created and released dates. Every date goes
 * through DateService.ToStorageTime and is printed with the current culture's short-date pattern
 * "d". The only state the component holds is the expand flag for a long reason, which the click
 * callback flips before the component renders again.
 */
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Fluxor;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Shared.Components
{
    [Authorize]
    public class ReleaseHistoryEntryComponent : ComponentBase
    {
        /// <summary>
        /// Must be set by the parent before the first render. BuildRenderTree dereferences
        /// Responsible and Author and iterates TypeOfChange and QualityManagers without null
        /// checks, so those members must be non-null too; null! only silences the compiler.
        /// </summary>
        [Parameter]
        public ReleaseHistoryElement Element { get; init; } = null!;

        [Inject] private IDateService DateService { get; set; } = default!;
        [Inject] private INavigationService NavigationService { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
        [Inject] private IDispatcher Dispatcher { get; set; } = default!;

        /// <summary>
        /// Empty when CreatedOn has no value; otherwise the value is converted first and then
        /// formatted. The ! asserts that ToStorageTime returns a value for a non-null input.
        /// </summary>
        private string CreatedOn => Element.CreatedOn.HasValue
                ? DateService.ToStorageTime(Element.CreatedOn)!.Value.ToString("d")
                : "";

        /// <summary>
        /// Starts false, so a long reason first renders clamped; it is only read when the reason
        /// exceeds 233 characters.
        /// </summary>
        private bool IsReasonForRevisionExpanded { get; set; }

        /// <summary>
        /// Same conversion and formatting as CreatedOn, applied to ReleasedOn; used by both the
        /// responsible row and the author row.
        /// </summary>
        private string ReleasedOn => Element.ReleasedOn.HasValue
                ? DateService.ToStorageTime(Element.ReleasedOn)!.Value.ToString("d")
                : "";

        /// <summary>
        /// State is matched case-sensitively against literal strings, and a null or unknown state
        /// falls to default and yields an empty line.
        /// </summary>
        private string GetStateText()
        {
            switch (Element.State)
            {
                // A released entry without ReleasedOn yields an empty line even when ValidFrom is
                // set, because both branches below require ReleasedOn.
                case "released":
                    if (Element.ReleasedOn != null && Element.ValidFrom == null)
                        return $"{Localizer["Journal_ReleaseHistory_ReleasedOn"]} {DateService.ToStorageTime(Element.ReleasedOn)!.Value.ToString("d")}";
                    // When both dates exist they are joined with " / ", using a separate resource
                    // key for the valid-from label than the inEffect case does.
                    if (Element.ReleasedOn != null && Element.ValidFrom != null)
                        return $"{Localizer["Journal_ReleaseHistory_ReleasedOn"]} {DateService.ToStorageTime(Element.ReleasedOn)!.Value.ToString("d")} / {Localizer["Journal_ReleaseHistory_ValidFrom2"]} {DateService.ToStorageTime(Element.ValidFrom)!.Value.ToString("d")}";
                    return string.Empty;
                // An entry in effect shows only its ValidFrom date; ReleasedOn is ignored here.
                case "inEffect":
                    if (Element.ValidFrom != null)
                        return $"{Localizer["Journal_ReleaseHistory_ValidFrom"]} {DateService.ToStorageTime(Element.ValidFrom)!.Value.ToString("d")}";
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Localized label, a space, then Element.Version; built twice per render, once for the tag
        /// title and once for its hover text.
        /// </summary>
        private string GetVersionTagText() => $"{Localizer["Journal_ReleaseHistory_Version"]} {Element.Version}";

        /// <summary>
        /// The event callback is created with this component as receiver, so after this flip the
        /// component re-renders and swaps the clamp class and the show more/less label.
        /// </summary>
        private void ToggleReasonForRevision()
        {
            IsReasonForRevisionExpanded = !IsReasonForRevisionExpanded;
        }

        /// <summary>
        /// Markup is written by hand with literal sequence numbers tied to each source position,
        /// which lets the renderer's diff match frames across renders; loop bodies repeat the same
        /// numbers on every pass, and each new call needs its own fixed number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The after: classes draw a small grey dot at the card's bottom-left, and
            // last:after:content-none removes it on the last card in its container.
            builder.AddAttribute(1, "class", "relative bg-white border border-trueGray-200 pl-2 pt-2 pr-4 pb-4 flex items-start gap-2 rounded-md after:w-2.5 after:h-2.5 after:-translate-x-1/2 after:translate-y-1/2 after:rounded-full after:bg-trueGray-300 after:absolute after:left-10 after:bottom-0 last:after:content-none");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "w-16 h-16 rounded overflow-hidden");
            builder.OpenComponent<ImageIcon>(4);
            builder.AddComponentParameter(5, "HoverText", Element.TypeName);
            // The icon URL is requested at 64 by 64, matching the w-16 h-16 wrapper, and combines
            // the base URI, the element's image URL, the company short name and the tenant id.
            builder.AddComponentParameter(6, "ImageUrl", ElementUtils.GetImageCacheUrl(NavigationService.BaseUri, Element.ImageUrl, NavigationService.GetCompanyShortName(), NavigationService.GetTenantId(false), 64, 64));
            builder.AddComponentParameter(7, "TypeId", Element.Type);
            builder.AddComponentParameter(8, "BpmnTypeId", Element.BpmnType);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n    ");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "flex flex-col gap-5 flex-1");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "flex items-start justify-between gap-4");
            builder.OpenElement(14, "div");
            builder.OpenElement(15, "p");
            builder.AddAttribute(16, "class", "text-lg text-trueGray-800 font-semibold");
            builder.AddContent(17, Element.Name);
            builder.CloseElement();
            builder.AddMarkupContent(18, "\r\n                ");
            builder.OpenElement(19, "p");
            builder.AddAttribute(20, "class", "text-xs text-trueGray-500");
            builder.AddContent(21, GetStateText());
            builder.CloseElement();
            // One grey tag per change type, each in its own mt-2 wrapper; an empty list renders no
            // tags.
            foreach (var typeOfChange in Element.TypeOfChange)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "mt-2");
                builder.OpenComponent<Tag>(24);
                builder.AddComponentParameter(25, "Title", typeOfChange);
                builder.AddComponentParameter(26, "Color", "trueGray");
                builder.AddComponentParameter(27, "HoverTitle", typeOfChange);
                builder.CloseComponent();
                builder.CloseElement();
            }
            // Closes the name column, so the version tag becomes the right-hand child of the
            // justify-between row.
            builder.CloseElement();
            builder.AddMarkupContent(28, "\r\n            ");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "mt-2");
            builder.OpenComponent<Tag>(31);
            builder.AddComponentParameter(32, "Title", GetVersionTagText());
            builder.AddComponentParameter(33, "Color", "blue");
            builder.AddComponentParameter(34, "HoverTitle", GetVersionTagText());
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Only a null reason hides this section; an empty string still renders the label and
            // an empty paragraph.
            if (Element.ReasonForRevision != null)
            {
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "data-id", "releasehistory-reasonforrevision");
                builder.OpenElement(37, "label");
                builder.AddAttribute(38, "class", "uppercase font-semibold text-trueGray-400 text-sm");
                builder.AddContent(39, Localizer["Journal_ReleaseHistory_ReasonForRevision"].Value);
                builder.CloseElement();
                // Above 233 characters the text is clamped to three lines while collapsed and gets
                // a show more/less toggle; a 234-character reason is clamped, while one of 233
                // renders in full with no toggle.
                if (Element.ReasonForRevision.Length > 233)
                {
                    builder.OpenElement(40, "p");
                    builder.AddAttribute(41, "class", "text-trueGray-600");
                    builder.OpenElement(42, "span");
                    // An empty class while expanded drops line-clamp-3, so the full text shows.
                    builder.AddAttribute(43, "class", IsReasonForRevisionExpanded ? "" : "line-clamp-3");
                    builder.AddContent(44, Element.ReasonForRevision);
                    builder.CloseElement();
                    builder.AddMarkupContent(45, "\r\n                        ");
                    builder.OpenElement(46, "div");
                    builder.AddAttribute(47, "data-id", "releasehistory-reasonforrevision-showmore");
                    builder.AddAttribute(48, "class", "text-blue-600");
                    builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleReasonForRevision()));
                    // The two labels use distinct sequence numbers because they come from
                    // different source positions, so the diff treats a toggle as replacing the
                    // text frame.
                    if (IsReasonForRevisionExpanded)
                        builder.AddContent(50, Localizer["Journal_ReleaseHistory_ShowLess"].Value);
                    else
                        builder.AddContent(51, Localizer["Journal_ReleaseHistory_ShowMore"].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(52, "p");
                    builder.AddAttribute(53, "class", "text-trueGray-600");
                    builder.AddContent(54, Element.ReasonForRevision);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenElement(55, "div");
            // The before: classes draw a vertical line at left-5, through the centres of the
            // 40-pixel avatar circles, from the first row's centre to the last row's centre.
            builder.AddAttribute(56, "class", "relative flex flex-col gap-4 before:bg-trueGray-300 before:w-0.5 before:-translate-x-1/2 before:absolute before:left-5 before:top-5 before:bottom-5 before:z-0");

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "relative flex items-start gap-2");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "relative w-10 h-10 flex justify-center items-center text-center bg-blue-100 text-blue-500 rounded-full");
            builder.AddContent(61, Element.Responsible.GetInitials());
            builder.CloseElement();
            builder.AddMarkupContent(62, "\r\n                ");
            builder.OpenElement(63, "div");
            builder.OpenElement(64, "p");
            builder.AddAttribute(65, "class", "text-trueGray-500");
            builder.OpenElement(66, "span");
            builder.AddAttribute(67, "class", "text-trueGray-800 font-semibold");
            builder.AddContent(68, Element.Responsible.Name);
            builder.CloseElement();
            builder.AddContent(69, " ");
            builder.AddContent(70, Localizer["Journal_ReleaseHistory_HasReleased"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(71, "\r\n                    ");
            builder.OpenElement(72, "p");
            builder.AddAttribute(73, "class", "text-sm text-trueGray-500");
            // Empty when ReleasedOn is unset, which leaves an empty date paragraph under the
            // responsible row.
            builder.AddContent(74, ReleasedOn);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // One row per quality manager, each with initials and name but no date line; an empty
            // collection renders no rows.
            foreach (User qualityManager in Element.QualityManagers)
            {
                builder.OpenElement(75, "div");
                builder.AddAttribute(76, "class", "relative flex items-start gap-2");
                builder.OpenElement(77, "div");
                builder.AddAttribute(78, "class", "relative w-10 h-10 flex justify-center items-center text-center bg-blue-100 text-blue-500 rounded-full");
                builder.AddContent(79, qualityManager.GetInitials());
                builder.CloseElement();
                builder.AddMarkupContent(80, "\r\n                    ");
                builder.OpenElement(81, "div");
                builder.OpenElement(82, "p");
                builder.AddAttribute(83, "class", "text-trueGray-500");
                builder.OpenElement(84, "span");
                builder.AddAttribute(85, "class", "text-trueGray-800 font-semibold");
                builder.AddContent(86, qualityManager.Name);
                builder.CloseElement();
                builder.AddContent(87, " ");
                builder.AddContent(88, Localizer["Journal_ReleaseHistory_HasApprovedQuality"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // The author row always comes last; its date line reads from CreatedOn until
            // ReleasedOn, and either date may be empty, leaving only the surrounding labels.
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "relative flex items-start gap-2");
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "relative w-10 h-10 flex justify-center items-center text-center bg-blue-100 text-blue-500 rounded-full");
            builder.AddContent(93, Element.Author.GetInitials());
            builder.CloseElement();
            builder.AddMarkupContent(94, "\r\n                ");
            builder.OpenElement(95, "div");
            builder.OpenElement(96, "p");
            builder.AddAttribute(97, "class", "text-trueGray-500");
            builder.OpenElement(98, "span");
            builder.AddAttribute(99, "class", "text-trueGray-800 font-semibold");
            builder.AddContent(100, Element.Author.Name);
            builder.CloseElement();
            builder.AddContent(101, " ");
            builder.AddContent(102, Localizer["Journal_ReleaseHistory_HasEdited"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(103, "\r\n                    ");
            builder.OpenElement(104, "p");
            builder.AddAttribute(105, "class", "text-sm text-trueGray-500");
            builder.AddContent(106, Localizer["Journal_ReleaseHistory_HasEditedFrom"].Value);
            builder.AddContent(107, " ");
            builder.AddContent(108, CreatedOn);
            builder.AddContent(109, " ");
            builder.AddContent(110, Localizer["Journal_ReleaseHistory_HasEditedUntil"].Value);
            builder.AddContent(111, " ");
            builder.AddContent(112, ReleasedOn);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the timeline, the content column and the outer card, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
