/*
 * Supports a month-by-month vertical bar chart used as a timespan filter. Bar heights are scaled
 * against the largest monthly count that TotalElementDistribution holds for the year of
 * SelectedTimespan, and the selected count is read from FilteredElementDistribution. Clicking a
 * month never changes SelectedTimespan here, because it is init-only. Instead, the new timespan
 * goes to OnValueSelected, and the parent must pass it back for the chart to reflect the
 * selection.
 */
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter
{
    [Authorize]
    public partial class VerticalBarChartFilter : ComponentBase
    {
        // Dependency Injection
        [Inject]
        private IDateService DateService { get; set; }
        [Inject]
        private INavigationService NavigationService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }

        // Parameters
        [Parameter]
        public ElementDistribution FilteredElementDistribution { get; init; } = new ElementDistribution();
        [Parameter]
        public Timespan SelectedTimespan { get; init; } = Timespan.Empty;
        [Parameter]
        public ElementDistribution TotalElementDistribution { get; init; } = new ElementDistribution();
        [Parameter]
        public EventCallback<Timespan> OnValueSelected { get; init; }

        // Attributes
        private int Year
        {
            get
            {
                // With no start date, Year falls back to 1, and every lookup then uses that year.
                if (!SelectedTimespan.Start.HasValue)
                    return 1;
                return SelectedTimespan.Start.Value.Year;
            }
        }
        private static string GetMonthName(int month)
        {
            return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month);
        }
        private int SelectedElementCount { get; set; }

        // Life-Cycle Methods
        protected override void OnParametersSet()
        {
            // Recomputed on each parameter update, so the count follows the current filter and
            // timespan.
            SelectedElementCount = FilteredElementDistribution.GetCountByTimespan(SelectedTimespan);
        }

        // Private Methods
        private double CalculateHeight(double elementCount)
        {
            // A zero count maps to zero height rather than to the minimum bar of 1rem.
            if (elementCount == 0)
                return 0;

            int[] totalElementCounts = TotalElementDistribution.GetByYear(Year);
            // Math.Max(1, …) keeps the divisor at least 1, so a year whose months are all zero
            // avoids division by zero.
            int maxTotalElementCount = Math.Max(1, totalElementCounts.Max());

            double calculatedHeight = elementCount;
            // The share of the busiest month is rounded up to the next 0.05. For example, 3 of a
            // maximum of 10 gives 3/10*20 = 6, and ceil(6)/20 = 0.3.
            calculatedHeight = Math.Ceiling(calculatedHeight / maxTotalElementCount * 20) / 20;
            // Maps a share of 0.05 to 1rem and a share of 1 to 7rem. For example, 0.3 gives 1 +
            // 0.25/0.95*6 ≈ 2.58rem.
            calculatedHeight = 1 + ((calculatedHeight - 0.05) / 0.95 * 6);

            return calculatedHeight;
        }
        private string GetHeight(int elementCount)
        {
            // The invariant culture keeps a dot as the decimal separator in the CSS value,
            // whatever the current culture is.
            return $"height: {CalculateHeight(elementCount).ToString(System.Globalization.CultureInfo.InvariantCulture)}rem";
        }
        private string GetTextColor(int elementCount)
        {
            // Height is zero only for a zero count. Those bars get dark text, and filled bars get
            // white text.
            if (CalculateHeight(elementCount) == 0)
                return "text-trueGray-800";

            return "text-white";
        }
        private async Task SelectMonth(int month)
        {
            // Months with no elements in the total distribution ignore clicks.
            if (TotalElementDistribution.GetCountByMonth(Year, month) == 0)
                return;

            // Clicking a month already in the selection sends a timespan built from Timespan.Empty
            // with only that month added. Otherwise, the month is added to the current selection.
            if (SelectedTimespan.Contains(Year, month))
                await OnValueSelected.InvokeAsync(Timespan.Empty.AddMonth(Year, month));
            else
                await OnValueSelected.InvokeAsync(SelectedTimespan.AddMonth(Year, month));
        }
    }
}
