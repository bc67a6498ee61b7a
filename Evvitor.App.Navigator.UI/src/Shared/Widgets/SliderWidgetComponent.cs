/*
 * Shows a carousel of configured elements, each with a culture-dependent image, title and link,
 * and advances it automatically every ten seconds. A System.Timers.Timer created in OnInitialized
 * drives ElapsedHandler, which moves the shared CurrentElementIndex forward and requests a render.
 * The previous, next and dot controls change the same index and restart the timer, so a manual
 * move resets the wait before the next automatic advance. Nothing renders while Configuration is
 * null or not enabled. Dispose detaches the handler and disposes the timer.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using System.Collections.Immutable;
using System.Timers;

namespace Evvitor.App.Navigator.UI.Shared.Widgets
{
    [WidgetEditor(typeof(SliderWidgetEditorComponent), "Widget_SliderWidgetEditorComponent_EditorTitle", OperationMode.Admin)]
    [Authorize]
    public class SliderWidgetComponent : WidgetComponentBase<SliderWidgetConfiguration>
    {
        /// <summary>
        /// The value is in milliseconds, so 10_000 gives ten seconds between automatic advances.
        /// </summary>
        private const double TIMER_INTERVAL = 10_000;

        /// <summary>
        /// Makes a second Dispose skip the timer cleanup while still calling the base
        /// implementation.
        /// </summary>
        private bool _disposedValue;

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// ElementAtOrDefault returns null when the index is out of range, for example when there
        /// are no elements. This is why the render and navigation code read the element through ?.
        /// </summary>
        private SliderWidgetElement CurrentElement => this.Elements.ElementAtOrDefault(this.CurrentElementIndex);

        /// <summary>
        /// Starts at 0 and is kept within 0..Length-1 by the modulo in the move methods. It stays
        /// at 0 when there are no elements.
        /// </summary>
        private int CurrentElementIndex { get; set; }

        /// <summary>
        /// A null Configuration yields an empty array, so Length is 0 and the dot loop renders
        /// nothing.
        /// </summary>
        private ImmutableArray<SliderWidgetElement> Elements => Configuration?.Elements ?? ImmutableArray.Create<SliderWidgetElement>();

        private System.Timers.Timer _timer;

        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects)
                    if (_timer != null)
                    {
                        // Detaching the handler before disposing means the timer no longer holds a
                        // reference to this component's method.
                        _timer.Elapsed -= ElapsedHandler;
                        _timer.Dispose();
                    }
                }

                _disposedValue = true;
            }

            // Call base class implementation.
            base.Dispose(disposing);
        }

        protected override void OnInitialized()
        {
            // Enabled = true starts the timer at once. Because AutoReset defaults to true, Elapsed
            // fires repeatedly, once per interval.
            _timer = new System.Timers.Timer(TIMER_INTERVAL) { Enabled = true };
            _timer.Elapsed += ElapsedHandler;

            base.OnInitialized();
        }

        private bool CheckIsEnabled()
        {
            if (Configuration == null)
            {
                return false;
            }

            return Configuration.IsEnabled;
        }

        /// <summary>
        /// A timer tick is not a Blazor UI event, so no render would follow without the explicit
        /// StateHasChanged.
        /// </summary>
        private void ElapsedHandler(object sender, ElapsedEventArgs e)
        {
            MoveToNext();
            StateHasChanged();
        }

        private void MoveToIndex(int index)
        {
            // Stopping and then starting restarts the interval, so after a manual move the next
            // automatic advance comes a full ten seconds later.
            _timer.Stop();
            // Dots exist only for indexes below Length, so the modulo leaves them unchanged: with
            // 3 elements, index 2 stays 2.
            this.CurrentElementIndex = index % this.Elements.Length;
            _timer.Start();
        }

        private void MoveToNext()
        {
            _timer.Stop();
            // The index wraps after the last element: with 3 elements, index 2 becomes (2+1)%3 =
            // 0. With no elements, the index is pinned at 0.
            this.CurrentElementIndex = this.Elements.Length == 0 ? 0 : (this.CurrentElementIndex + 1) % this.Elements.Length;
            _timer.Start();
        }

        private void MoveToPrevious()
        {
            _timer.Stop();
            // Adding Length before the modulo keeps the result non-negative: with 3 elements,
            // index 0 becomes (0-1+3)%3 = 2.
            this.CurrentElementIndex = this.Elements.Length == 0 ? 0 : (this.CurrentElementIndex - 1 + this.Elements.Length) % this.Elements.Length;
            _timer.Start();
        }

        private async Task NavigateToElement()
        {
            // Opens the current element's link for the current culture in a new tab. With no
            // current element, null is passed as the URL.
            await NavigationService.NavigateToExternal(this.CurrentElement?.LinkUrls.GetByCurrentCultureOrDefault(), newTab: true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any element is added leaves the widget empty.
            if (!CheckIsEnabled())
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mt-12 h-[500px] relative group flex justify-center items-end px-4 md:px-16 py-4 bg-trueGray-200 rounded-lg overflow-hidden");

            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "absolute inset-0 w-full h-full object-cover object-center");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "w-full h-full rounded relative flex items-center justify-center");
            builder.OpenElement(6, "img");
            builder.AddAttribute(7, "data-id", "sliderwidget-image");
            builder.AddAttribute(8, "class", "object-cover w-full h-full");
            // Images, titles and links are per-culture values, and each is resolved with
            // GetByCurrentCultureOrDefault.
            builder.AddAttribute(9, "src", this.CurrentElement?.ImageUrls.GetByCurrentCultureOrDefault());
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(10, "<div class=\"absolute inset-0 top-1/4 opacity-75 bg-gradient-to-t from-black to-transparent\"></div>");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "relative");

            builder.OpenElement(13, "h1");
            builder.AddAttribute(14, "data-id", "sliderwidget-title");
            builder.AddAttribute(15, "class", "text-white font-bold text-3xl md:text-5xl text-center sm:max-w-4xl mb-8 leading-[1.125]");
            builder.AddContent(16, this.CurrentElement?.Titles.GetByCurrentCultureOrDefault());
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "flex space-y-1 flex-row md:space-y-0 md:space-x-1 justify-center");
            builder.OpenElement(20, "a");
            builder.AddAttribute(21, "data-id", "sliderwidget-navigate");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToElement));
            builder.AddAttribute(23, "class", "btn bg-white text-white hover:text-white bg-opacity-20 backdrop-blur-md cursor-pointer");
            builder.AddContent(24, Localizer["Home_Navigate"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "mt-8 flex space-x-4 items-center justify-center");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "data-id", "sliderwidget-previous");
            builder.AddAttribute(30, "class", "w-6 h-6 cursor-pointer flex items-center justify-center");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveToPrevious()));
            builder.AddMarkupContent(32, "<i class=\"fas fa-chevron-left text-white\"></i>");
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "flex justify-center items-center");
            // Renders one dot per element. The dot at CurrentElementIndex gets the larger, fully
            // opaque markup, and the others get the smaller, faded one.
            for (var i = 0; i < this.Elements.Length; i++)
            {
                // The loop variable is copied into a local so each click lambda captures its own
                // index instead of the final value of i.
                var index = i;
                var dot = this.CurrentElementIndex == index
                    ? "<span class=\"bg-white rounded-full w-2 h-2\"></span>"
                    : "<span class=\"bg-white bg-opacity-50 group-hover:bg-opacity-95 rounded-full w-1 h-1\"></span>";

                // Reusing sequence numbers 36–40 on every iteration is the normal Blazor pattern
                // for loops, since the diff compares each iteration in order.
                builder.OpenElement(36, "span");
                builder.AddAttribute(37, "data-id", $"sliderwidget-{index}");
                builder.AddAttribute(38, "class", "group cursor-pointer w-4 h-4 inline-flex items-center justify-center");
                builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveToIndex(index)));
                builder.AddMarkupContent(40, dot);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "data-id", "sliderwidget-next");
            builder.AddAttribute(49, "class", "w-6 h-6 cursor-pointer flex items-center justify-center");
            builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveToNext()));
            builder.AddMarkupContent(51, "<i class=\"fas fa-chevron-right text-white\"></i>");
            builder.CloseElement();

            // These three closes end the controls row, the relative content block and the outer
            // container, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
