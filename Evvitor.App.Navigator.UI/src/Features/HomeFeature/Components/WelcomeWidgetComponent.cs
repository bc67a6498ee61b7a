/*
 * Home-page widget that shows today's month and day, a time-of-day greeting with the user's first
 * name, a configurable title and text, and buttons that raise parent callbacks. A
 * System.Timers.Timer created at initialisation calls StateHasChanged every five minutes, so the
 * date and greeting follow the clock while the page stays open. Dispose releases that timer before
 * the base class disposes. Configuration-driven values all tolerate a missing configuration, with
 * localized resources as defaults.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Fluxor;
using Microsoft.Extensions.Localization;
using System.Timers;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components
{
    /// <summary>
    /// Configuration comes from the base class typed to WelcomeWidgetConfiguration; every read of
    /// it below uses null-conditional access.
    /// </summary>
    [Authorize]
    public class WelcomeWidgetComponent : WidgetComponentBase<WelcomeWidgetConfiguration>
    {
        /// <summary>
        /// Refresh period in milliseconds: 300000 ms is five minutes, so the shown date and
        /// greeting can trail the clock by up to that long.
        /// </summary>
        private const int TIME_INTERVAL = 300000;

        /// <summary>
        /// The feedback button invokes this without an argument, so the parent receives the default
        /// UiElement value.
        /// </summary>
        [Parameter]
        public EventCallback<UiElement> OnOpenActionModal { get; init; }
        [Parameter]
        public EventCallback OnOpenPersonalSettings { get; init; }
        /// <summary>
        /// Passed straight to the FilterCounter badge on the filters button.
        /// </summary>
        [Parameter]
        public int ScopeFilterCount { get; init; }
        [Parameter]
        public UserDto User { get; init; }
        /// <summary>
        /// Null until OnInitializedAsync runs, hence the null-conditional dispose.
        /// </summary>
        private System.Timers.Timer? InputTimer { get; set; }
        /// <summary>
        /// Missing configuration or a missing dictionary gives a fresh empty dictionary, so the
        /// culture lookups below never run on null.
        /// </summary>
        private Dictionary<int, string> Text => Configuration?.Text ?? new();
        private Dictionary<int, string> Title => Configuration?.Title ?? new();

        /// <summary>
        /// Defaults to false without configuration, which hides the feedback button.
        /// </summary>
        public bool EnableFeedback => Configuration?.EnableFeedback ?? false;

        [Inject]
        private IDateService DateService { get; set; }
        [Inject]
        private INavigationService NavigationService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Disposing the timer first stops the periodic re-render once the component is torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            InputTimer?.Dispose();
            base.Dispose(disposing);
        }

        protected override async Task OnInitializedAsync()
        {
            // The handler is attached after Enabled is set, but the first Elapsed only fires a
            // full interval later, so no tick is lost.
            InputTimer = new System.Timers.Timer(TIME_INTERVAL);
            InputTimer.Enabled = true;
            InputTimer.Elapsed += TimerElapsed;
            InputTimer.Start();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Builds the greeting from the hour of DateService's local date plus the user's first
        /// name.
        /// </summary>
        private string GetWelcomeMessage()
        {
            var now = DateService.GetLocalDate();
            // Hours 0–11 give the morning greeting and 12–17 the afternoon one; everything else,
            // 18–23, falls to evening. For example, 17:59 has Hour 17 and is still afternoon,
            // while 18:00 switches to evening.
            var welcomeMessage = now.Hour switch
            {
                >= 0 and <= 11 => SharedResources.Welcome_GoodMorning,
                >= 12 and <= 17 => SharedResources.Welcome_GoodAfternoon,
                _ => SharedResources.Welcome_GoodEvening
            };

            // A null User or FirstName interpolates as empty, leaving the greeting followed by a
            // bare comma and space.
            return $"{welcomeMessage}, {User?.FirstName}";
        }

        /// <summary>
        /// Each tick re-renders, so the month, day and greeting are re-read from DateService.
        /// </summary>
        private void TimerElapsed(object source, ElapsedEventArgs e)
        {
            StateHasChanged();
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "flex items-start");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "flex flex-shrink-0 flex-col border-r border-trueGray-300 leading-none pr-4");
            __builder.OpenElement(4, "span");
            __builder.AddAttribute(5, "class", "text-xl");
            // MMM and dd format under the current culture; dd pads to two digits, so the fourth
            // day shows 04.
            __builder.AddContent(6, DateService.GetLocalDate().ToString("MMM"));
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\r\n        ");
            __builder.OpenElement(8, "span");
            __builder.AddAttribute(9, "class", "text-3xl font-bold");
            __builder.AddContent(10, DateService.GetLocalDate().ToString("dd"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n    ");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "ml-4 space-y-4");
            __builder.OpenElement(14, "h2");
            __builder.AddAttribute(15, "class", "text-3xl font-bold leading-none");
            __builder.AddContent(16, GetWelcomeMessage());
            __builder.CloseElement();
            __builder.AddMarkupContent(17, "\r\n        ");
            __builder.OpenElement(18, "div");
            __builder.OpenElement(19, "p");
            __builder.AddAttribute(20, "class", "font-bold mt-2");
            // Title and text are looked up for the current culture, with the localized feedback
            // header and message passed as the defaults.
            __builder.AddContent(21, Title.GetByCurrentCultureOrDefault<string>((string)Localizer["Welcome_FeedbackHeader"]));
            __builder.CloseElement();
            __builder.AddMarkupContent(22, "\r\n            ");
            __builder.OpenElement(23, "p");
            __builder.AddAttribute(24, "class", "text-trueGray-500 max-w-md");
            __builder.AddContent(25, Text.GetByCurrentCultureOrDefault<string>((string)Localizer["Welcome_FeedbackMessage"]));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(26, "\r\n\r\n        ");
            __builder.OpenElement(27, "div");
            __builder.AddAttribute(28, "class", "flex items-center space-x-2");
            // The feedback button exists only when configuration enables it. Its fixed sequence
            // numbers let Blazor insert or remove it cleanly when the flag changes.
            if (EnableFeedback)
            {
                __builder.OpenElement(29, "button");
                __builder.AddAttribute(30, "type", "button");
                __builder.AddAttribute(31, "class", "btn btn--white");
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after the parent's handler completes.
                __builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOpenActionModal.InvokeAsync()));
                __builder.AddMarkupContent(33, "<i class=\"fas fa-message-pen mt-0.5\"></i> ");
                __builder.OpenElement(34, "span");
                __builder.AddContent(35, (string)Localizer["Home_Action"]);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The personal-settings button is always rendered, whatever the configuration says.
            __builder.OpenElement(36, "button");
            __builder.AddAttribute(37, "type", "button");
            __builder.AddAttribute(38, "class", "relative btn btn--light");
            __builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOpenPersonalSettings.InvokeAsync()));
            __builder.AddMarkupContent(40, "<i class=\"fas fa-sliders-up mt-0.5\"></i>\r\n                ");
            __builder.OpenElement(41, "span");
            __builder.AddContent(42, (string)Localizer["TopBar_MyFilters"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(43, "\r\n                ");
            __builder.OpenComponent<FilterCounter>(44);
            __builder.AddComponentParameter(45, "Count", ScopeFilterCount);
            __builder.CloseComponent();
            // Closes the settings button, the button row, the text column and the outer flex
            // container, in that order.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
