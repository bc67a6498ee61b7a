/*
 * Renders a date range filter with a lower and an upper bound, either inline or inside a Dropdown,
 * depending on ShowAsInline. The inputs edit the staged values NewDateLower and NewDateUpper, and
 * OnParametersSet reloads them from the Current parameters. Inline mode reports every input change
 * to the parent at once through OnDateChanged. Dropdown mode reports nothing until Save, which
 * sends both staged bounds, or Delete, which sends an empty set and then closes the dropdown. Each
 * input's min or max attribute is set from the other staged bound, so the browser keeps the lower
 * bound from passing the upper.
 */
using Fluxor;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter
{
    [Authorize]
    public class DateFilter : ComponentBase
    {
        /// <summary>
        /// This is the format an HTML date input uses for value, min and max. The invariant culture
        /// keeps the digits and separators fixed whatever the user's locale.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd";
        private const string LabelClass = "block text-xs text-trueGray-400";
        private const string InputClass = "px-4 py-2 shadow outline-none text-sm text-trueGray-600 border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md";

        [Parameter] public DateTime? CurrentDateLower              { get; set; }
        [Parameter] public DateTime? CurrentDateUpper              { get; set; }
        [Parameter] public string    DescriptionValidFromLower     { get; set; } = null!;
        [Parameter] public string    DescriptionValidFromUpper     { get; set; } = null!;
        [Parameter] public EventCallback<DateTimeSet> OnDateChanged { get; set; }
        [Parameter] public bool      ShowAsInline                  { get; set; } = false;
        [Parameter] public string    Title                         { get; set; } = null!;

        [Inject] private IDateService DateService { get; set; } = null!;
        [Inject] private INavigationService NavigationService { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject] private IDispatcher Dispatcher { get; set; } = null!;

        /// <summary>
        /// The count is 0, 1 or 2. For example, with only the upper bound set it is 0 + 1 = 1.
        /// </summary>
        private int    FilterCount     => (CurrentDateLower.HasValue ? 1 : 0) + (CurrentDateUpper.HasValue ? 1 : 0);
        /// <summary>
        /// This is true exactly when FilterCount is above zero.
        /// </summary>
        private bool   FilterIsSelected => CurrentDateLower is not null || CurrentDateUpper is not null;

        /// <summary>
        /// These hold edits that have not been reported yet. In dropdown mode they reach the parent
        /// only through OnSave.
        /// </summary>
        private DateTime? NewDateLower { get; set; }
        private DateTime? NewDateUpper { get; set; }

        /// <summary>
        /// This stays null in inline mode, because the Dropdown is rendered and captured only in
        /// the other branch.
        /// </summary>
        private Dropdown? ValidFilterDropdownRef { get; set; }

        // Use unique input ID's so labels can link to the right one in case there's multiple date filters
        private string _dateFromLowerId = $"dateFromLower{Guid.NewGuid()}";
        private string _dateFromUpperId = $"dateFromUpper{Guid.NewGuid()}";

        protected override void OnParametersSet()
        {
            // This runs each time the parent supplies parameters, so any unsaved dropdown edits
            // are replaced by the parent's current values.
            NewDateLower = CurrentDateLower;
            NewDateUpper = CurrentDateUpper;
            base.OnParametersSet();
        }

        private string GetHtmlDateString(DateTime time)
        {
            // Dropping the time part keeps the min and max attributes to a bare date, as the date
            // input expects.
            return time.Date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        private async Task OnDelete()
        {
            // The staged values are left as they are here. They go back to the parent's values
            // when it passes new parameters.
            await OnDateChanged.InvokeAsync(DateTimeSet.Empty);
            ValidFilterDropdownRef?.HideDropdown();
        }

        private async Task OnSave()
        {
            await OnDateChanged.InvokeAsync(DateTimeSet.Create(NewDateLower, NewDateUpper));
            ValidFilterDropdownRef?.HideDropdown();
        }

        private async Task OnValidFromLowerFilterChangedInternal(ChangeEventArgs args, bool immediateCallback)
        {
            // A missing or non-string value becomes null and falls through to the clearing branch.
            var value = args.Value as string;

            // When the user empties the input, it sends an empty string. That fails to parse, so
            // the lower bound is cleared rather than left at its old value.
            if (value != null && DateTime.TryParse(value, CultureInfo.InvariantCulture, out var writtenDate))
            {
                NewDateLower = writtenDate;
            }
            else
            {
                // Clear out the filter
                NewDateLower = null;
            }

            // Inline rendering passes true and dropdown rendering passes false. In dropdown mode
            // the change therefore waits for Save.
            if (immediateCallback)
            {
                await OnDateChanged.InvokeAsync(DateTimeSet.Create(NewDateLower, NewDateUpper));
            }
        }

        private async Task OnValidFromUpperFilterChangedInternal(ChangeEventArgs args, bool immediateCallback)
        {
            var value = args.Value as string;

            // Parsing works the same way as for the lower bound. An empty or unparsable value
            // clears the upper bound.
            if (value != null && DateTime.TryParse(value, CultureInfo.InvariantCulture, out var writtenDate))
            {
                NewDateUpper = writtenDate;
            }
            else
            {
                // Clear out the filter
                NewDateUpper = null;
            }

            if (immediateCallback)
            {
                await OnDateChanged.InvokeAsync(DateTimeSet.Create(NewDateLower, NewDateUpper));
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            // Inline mode shows a titled panel with both inputs always visible. Otherwise the same
            // inputs go inside a Dropdown together with the Delete and Save buttons.
            if (ShowAsInline)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "bg-trueGray-100 px-4 py-2 space-y-2");

                builder.OpenElement(3, "label");
                builder.AddAttribute(4, "class", "font-bold text-trueGray-800");
                builder.AddContent(5, Title);
                builder.CloseElement();

                // The counter badge appears only when at least one bound is set.
                if (FilterIsSelected)
                {
                    RenderFilterCounter(builder, 6);
                }

                builder.OpenElement(7, "div");
                RenderLowerDateInput(builder, 8, "mt-1", true);
                builder.CloseElement();

                builder.OpenElement(9, "div");
                RenderUpperDateInput(builder, 10, true);
                builder.CloseElement();

                builder.CloseElement();
            }
            else
            {
                // Toggle and Content are passed as RenderFragments. They are rebuilt on each
                // render, so they read the current staged values.
                builder.OpenComponent<Dropdown>(11);
                builder.AddAttribute(12, "Toggle", (RenderFragment)RenderDropdownToggle);
                builder.AddAttribute(13, "Content", (RenderFragment)RenderDropdownContent);
                // The reference is captured so that OnSave and OnDelete can close the dropdown
                // after notifying the parent.
                builder.AddComponentReferenceCapture(14, component => ValidFilterDropdownRef = (Dropdown)component);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void RenderDropdownToggle(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            // The active modifier marks the button when a bound is set. Otherwise the class ends
            // in a harmless trailing space.
            builder.AddAttribute(2, "class", "btn btn--white w-full whitespace-nowrap " + (FilterIsSelected ? "btn--white-active" : ""));

            builder.OpenElement(3, "span");
            builder.AddContent(4, Title);
            builder.CloseElement();

            if (FilterIsSelected)
            {
                RenderFilterCounter(builder, 5);
            }

            builder.CloseElement();
        }

        private void RenderDropdownContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "px-4 py-3 space-y-3 w-full sm:w-60");

            builder.OpenElement(2, "div");
            // Passing false means edits here stay staged until Save is clicked.
            RenderLowerDateInput(builder, 3, "mt-1 mb-2", false);
            RenderUpperDateInput(builder, 4, false);
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "flex justify-between");

            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "class", "btn");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDelete));
            builder.AddContent(11, Localizer["FilterBar_Delete"].Value);
            builder.CloseElement();

            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "class", "btn btn--dark");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSave));
            builder.AddContent(16, Localizer["FilterBar_Save"].Value);
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderFilterCounter(RenderTreeBuilder builder, int sequence)
        {
            // The region gives the component its own sequence numbering. This lets the helper
            // start at 0 even though callers place it at different sequence positions.
            builder.OpenRegion(sequence);
            builder.OpenComponent<FilterCounter>(0);
            builder.AddAttribute(1, "Count", FilterCount);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderLowerDateInput(RenderTreeBuilder builder, int sequence, string wrapperClass, bool immediateCallback)
        {
            // The lower input's max is the staged upper bound. With no upper bound,
            // DateTime.MaxValue is used, which puts the limit in the year 9999 and effectively
            // removes it.
            RenderDateInput(
                builder,
                sequence,
                _dateFromLowerId,
                "dateFromLower",
                DescriptionValidFromLower,
                wrapperClass,
                "max",
                NewDateUpper ?? DateTime.MaxValue,
                NewDateLower,
                args => OnValidFromLowerFilterChangedInternal(args, immediateCallback),
                value => NewDateLower = value);
        }

        private void RenderUpperDateInput(RenderTreeBuilder builder, int sequence, bool immediateCallback)
        {
            // The upper input's min is the staged lower bound. With no lower bound,
            // DateTime.MinValue is used, which puts the limit in the year 0001.
            RenderDateInput(
                builder,
                sequence,
                _dateFromUpperId,
                "dateFromUpper",
                DescriptionValidFromUpper,
                "mt-1",
                "min",
                NewDateLower ?? DateTime.MinValue,
                NewDateUpper,
                args => OnValidFromUpperFilterChangedInternal(args, immediateCallback),
                value => NewDateUpper = value);
        }

        private void RenderDateInput(
            RenderTreeBuilder builder,
            int sequence,
            string inputId,
            string inputName,
            string description,
            string wrapperClass,
            string limitAttribute,
            DateTime limit,
            DateTime? value,
            Func<ChangeEventArgs, Task> onInput,
            Action<DateTime?> onBind)
        {
            // The region keeps the fixed sequence numbers below separate, even when this helper
            // runs twice within one parent element.
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", inputId);
            builder.AddAttribute(2, "class", LabelClass);
            builder.AddContent(3, description);
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", wrapperClass);

            builder.OpenElement(6, "input");
            // The oninput handler fires on each edit and does the parsing. In inline mode it also
            // notifies the parent.
            builder.AddAttribute(7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, onInput));
            builder.AddAttribute(8, "type", "date");
            builder.AddAttribute(9, "name", inputName);
            builder.AddAttribute(10, "id", inputId);
            builder.AddAttribute(11, "class", InputClass);
            builder.AddAttribute(12, limitAttribute, GetHtmlDateString(limit));
            // A null value is formatted so the input shows as empty.
            builder.AddAttribute(13, "value", BindConverter.FormatValue(value, DateFormat, CultureInfo.InvariantCulture));
            // This binder is the onchange half of a manual two-way binding. It parses with the
            // same format and writes through onBind into the same staged field that oninput
            // already set.
            builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, onBind, value, DateFormat, CultureInfo.InvariantCulture));
            // This tells the renderer that the onchange handler updates "value", as @bind does.
            // The rendered value then stays in step with what the browser holds.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseRegion();
        }
    }
}
