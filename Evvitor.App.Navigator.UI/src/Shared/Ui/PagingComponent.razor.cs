/*
 * Renders a pagination bar for a list whose data and current position stay with the parent. Narrow
 * screens get only previous and next buttons. Wider screens get a summary of the visible item
 * range and a strip of page links, with inputs for typing a page number standing in for skipped
 * stretches. The component never changes CurrentPage itself: every arrow, link or typed number
 * goes to OnChangePage as a 1-based page, and the highlight moves only when the parent supplies a
 * new CurrentPage. Each render helper takes a base sequence number and uses a few numbers after
 * it, so the literal bases are spaced to keep them from overlapping.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    [Authorize]
    public class PagingComponent : ComponentBase
    {
        /// <summary>
        /// Starts with a space because it is appended after the selected or unselected class list;
        /// without the space, the last class of that list and "cursor-pointer" would merge into one
        /// token.
        /// </summary>
        private const string PageLinkBaseClass = " cursor-pointer relative inline-flex items-center px-4 py-2 border text-sm font-medium";
        private const string SelectedPageClass = "z-10 bg-trueGray-100 border-trueGray-300 text-trueGray-600";
        private const string UnselectedPageClass = "bg-white border-trueGray-200 text-trueGray-400 hover:bg-trueGray-50";

        /// <summary>
        /// 1-based page that is shown as selected; it also drives the item-range summary and the
        /// window of neighbouring links.
        /// </summary>
        [Parameter]
        public int CurrentPage { get; set; }

        /// <summary>
        /// Total number of items across all pages; zero replaces the summary with a "no elements"
        /// text and hides the page-link strip.
        /// </summary>
        [Parameter]
        public long ElementCount { get; set; }

        [Parameter]
        public EventCallback<int> OnChangePage { get; init; }

        /// <summary>
        /// Highest page number; it bounds the next-page arrow and clamps typed page numbers.
        /// </summary>
        [Parameter]
        public int PageCount { get; set; }

        [Parameter]
        public int PageSize { get; set; }

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mt-4 flex items-center justify-between");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex-1 flex justify-between sm:hidden");
            // Both buttons are rendered even when there are no elements; the handlers ignore
            // requests outside 1 to PageCount. Bases 4 and 11 leave room for the six sequence
            // numbers each button uses.
            RenderMobileButton(builder, 4, OnPreviousPageRequested, "Search_Previous");
            RenderMobileButton(builder, 11, OnNextPageRequested, "Search_Next");
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "hidden sm:flex-1 sm:flex sm:items-center sm:justify-between");

            builder.OpenElement(20, "div");
            if (ElementCount > 0)
            {
                // Example: CurrentPage 3, PageSize 20 and ElementCount 45 give firstElement 41 and
                // lastElement min(60, 45) = 45, so a short last page reports its real end. The
                // product is computed as int before the cast to long.
                var firstElement = (CurrentPage - 1) * PageSize + 1;
                var lastElement = Math.Min((long)(CurrentPage * PageSize), ElementCount);

                builder.OpenElement(21, "p");
                builder.AddAttribute(22, "class", "text-sm text-trueGray-400");
                // The localized text receives the first item, the last item and the total, in that
                // order.
                builder.AddContent(23, HtmlLocalizationHelper.Html(Localizer, "Search_CurrentPageSelection", new object[] { firstElement, lastElement, ElementCount }));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(24, "p");
                builder.AddAttribute(25, "class", "text-sm text-trueGray-400");
                builder.AddContent(26, Localizer["Search_NoElements"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();

            if (ElementCount > 0)
            {
                builder.OpenElement(27, "div");
                builder.OpenElement(28, "nav");
                builder.AddAttribute(29, "class", "relative z-0 inline-flex rounded-md -space-x-px");
                builder.AddAttribute(30, "aria-label", "Pagination");

                RenderArrowLink(builder, 31, OnPreviousPageRequested, "rounded-l-md", "Search_Previous", "fa-chevron-left");

                // Page 1 is the first link whatever the current page is.
                RenderPageLink(builder, 38, 1, false);

                // Near the start, page 2 is linked directly; further on, the input rendered next
                // takes its place.
                if (CurrentPage <= 4 && PageCount > 1)
                {
                    RenderPageLink(builder, 43, 2, false);
                }

                // Past page 4, the gap between page 1 and the window is shown as an input where a
                // page number can be typed.
                if (CurrentPage > 4)
                {
                    RenderPageInput(builder, 48);
                }

                // Window of up to five links centred on the current page, clipped to 3 through
                // PageCount - 2 so it never repeats page 1, page 2 or the two end links. Example
                // with PageCount 10 and CurrentPage 6: 1, input, 4 5 6 7 8, input, 10. With
                // CurrentPage 2: 1 2 3 4, input, 10.
                if (PageCount > 2)
                {
                    for (var page = CurrentPage - 2; page <= CurrentPage + 2; page++)
                    {
                        if (page >= 3 && page <= PageCount - 2)
                        {
                            RenderPageLink(builder, 53, page, true);
                        }
                    }
                }

                // An input follows the window when more than three pages lie beyond the current
                // one.
                if (CurrentPage < PageCount - 3)
                {
                    RenderPageInput(builder, 58);
                }

                // Near the end, the second-to-last page is linked directly. PageCount > 3 stops it
                // from repeating page 2, which is already linked when there are only three pages.
                if (CurrentPage >= PageCount - 3 && PageCount > 3)
                {
                    RenderPageLink(builder, 63, PageCount - 1, false);
                }

                if (PageCount > 2)
                {
                    // The last page gets its own link only from three pages up; with two pages it
                    // is already the page 2 link.
                    RenderPageLink(builder, 68, PageCount, false);
                }

                RenderArrowLink(builder, 73, OnNextPageRequested, "rounded-r-md", "Search_Next", "fa-chevron-right");

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence numbers from sequence through sequence + 5.
        /// </summary>
        private void RenderMobileButton(RenderTreeBuilder builder, int sequence, Func<Task> handler, string textKey)
        {
            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "type", "button");
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after the handler finishes.
            builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, handler));
            builder.AddAttribute(sequence + 3, "class", "btn btn--white whitespace-nowrap");
            builder.OpenElement(sequence + 4, "span");
            builder.AddContent(sequence + 5, Localizer[textKey].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderArrowLink(RenderTreeBuilder builder, int sequence, Func<Task> handler, string roundedClass, string textKey, string iconClass)
        {
            builder.OpenElement(sequence, "a");
            builder.AddAttribute(sequence + 1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, handler));
            builder.AddAttribute(sequence + 2, "class", $"cursor-pointer relative inline-flex items-center px-2 py-2 {roundedClass} border border-trueGray-200 bg-white text-sm font-medium text-trueGray-400 hover:bg-trueGray-50");
            builder.OpenElement(sequence + 3, "span");
            builder.AddAttribute(sequence + 4, "class", "sr-only");
            builder.AddContent(sequence + 5, Localizer[textKey].Value);
            builder.CloseElement();
            // The icon is added as raw markup; the callers pass fixed icon class names.
            builder.AddMarkupContent(sequence + 6, $"<i class=\"text-trueGray-400 fas fa-fw {iconClass}\"></i>");
            builder.CloseElement();
        }

        private void RenderPageLink(RenderTreeBuilder builder, int sequence, int page, bool markAsPage)
        {
            builder.OpenElement(sequence, "a");
            // The lambda captures this link's own page number, so each link reports the page it
            // shows.
            builder.AddAttribute(sequence + 1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnChangePage.InvokeAsync(page)));
            if (markAsPage)
            {
                // aria-current takes sequence + 2 only when requested, while the class keeps
                // sequence + 3 either way. This keeps the numbering of the other attributes the
                // same whether or not aria-current is present.
                builder.AddAttribute(sequence + 2, "aria-current", "page");
            }
            builder.AddAttribute(sequence + 3, "class", (page == CurrentPage ? SelectedPageClass : UnselectedPageClass) + PageLinkBaseClass);
            builder.AddContent(sequence + 4, page);
            builder.CloseElement();
        }

        private void RenderPageInput(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "input");
            // The change event fires once the typed value is committed, not on each keystroke, so
            // a partly typed number is not sent.
            builder.AddAttribute(sequence + 1, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSpecificPageRequested));
            builder.AddAttribute(sequence + 2, "type", "text");
            builder.AddAttribute(sequence + 3, "placeholder", "...");
            builder.AddAttribute(sequence + 4, "class", "w-20 bg-white border-trueGray-200 text-trueGray-400 hover:bg-trueGray-50 text-center inline-flex items-center px-4 py-2 border text-sm font-medium");
            builder.CloseElement();
        }

        /// <summary>
        /// Does nothing on the last page: with CurrentPage 5 and PageCount 5, 6 &gt; 5 returns
        /// early.
        /// </summary>
        private async Task OnNextPageRequested()
        {
            if (CurrentPage + 1 > PageCount)
            {
                return;
            }

            await OnChangePage.InvokeAsync(CurrentPage + 1);
        }

        /// <summary>
        /// Does nothing on page 1, so page 0 is never requested.
        /// </summary>
        private async Task OnPreviousPageRequested()
        {
            if (CurrentPage - 1 < 1)
            {
                return;
            }

            await OnChangePage.InvokeAsync(CurrentPage - 1);
        }

        /// <summary>
        /// Text that isn't an integer is ignored. Numbers are clamped into 1 to PageCount, so "0"
        /// becomes 1, and "99" with 12 pages becomes 12.
        /// </summary>
        private async Task OnSpecificPageRequested(ChangeEventArgs e)
        {
            if (e == null || e.Value == null)
            {
                return;
            }

            if (int.TryParse(e.Value.ToString(), out int newPage))
            {
                newPage = newPage < 1 ? 1 : newPage;
                newPage = newPage > PageCount ? PageCount : newPage;

                await OnChangePage.InvokeAsync(newPage);
            }
        }
    }
}
