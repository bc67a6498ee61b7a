/*
 * Drives a month-grid calendar that picks either one date or a start and end range. OnInitialized
 * chooses the shown month from InitialDate, builds the year list and fills the grid. Each
 * navigation method moves _currentDate and then rebuilds the grid through LoadDaysInMonth.
 * DateSelected updates StartDate and EndDate and reports each change through the matching Changed
 * callback when one is bound, which supports two-way binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public partial class DatePicker : ComponentBase
{
  protected DateTime _currentDate = DateTime.Today;

  protected List<int> _years = new();
  protected List<DateTime>? _daysInMonth;

  [Parameter]
  public DateTime? EndDate { get; set; }

  [Parameter]
  public EventCallback<DateTime?> EndDateChanged { get; set; }

  [Parameter]
  public DateTime? InitialDate { get; set; }

  [Parameter]
  public bool IsSingleMode { get; set; }

  [Parameter]
  public DateTime? StartDate { get; set; }

  [Parameter]
  public EventCallback<DateTime?> StartDateChanged { get; set; }

  protected static bool IsCurrentDay(DateTime date) => date.Date == DateTime.Today;

  protected async Task DateSelected(DateTime selectedDate)
  {
    // In single mode every click replaces the start and clears the end, so EndDate is always null
    // afterwards.
    if (IsSingleMode)
    {
      StartDate = selectedDate;
      if (StartDateChanged.HasDelegate)
      {
        await StartDateChanged.InvokeAsync(selectedDate);
      }

      EndDate = null;
      if (EndDateChanged.HasDelegate)
      {
        await EndDateChanged.InvokeAsync(null);
      }
    }
    else if (StartDate == null || EndDate != null || selectedDate < StartDate)
    {
      // A new range starts when none exists, when a range is already complete, or when the click
      // is before the start. The end is cleared and reported as null.
      EndDate = null;
      StartDate = selectedDate;
      if (StartDateChanged.HasDelegate)
      {
        await StartDateChanged.InvokeAsync(selectedDate);
      }

      if (EndDateChanged.HasDelegate)
      {
        await EndDateChanged.InvokeAsync(null);
      }
    }
    else if (EndDate == null && selectedDate > StartDate)
    {
      // Completes the range only for a strictly later date. Clicking the start date itself matches
      // no branch and changes nothing.
      EndDate = selectedDate;
      if (EndDateChanged.HasDelegate)
      {
        await EndDateChanged.InvokeAsync(selectedDate);
      }
    }
  }

  /// <summary>
  /// Monday comes first, matching the grid offset in LoadDaysInMonth.
  /// </summary>
  protected List<string> DaysOfWeek() => new()
  {
    Localizer["DatePicker_Day_Monday"],
    Localizer["DatePicker_Day_Tuesday"],
    Localizer["DatePicker_Day_Wednesday"],
    Localizer["DatePicker_Day_Thursday"],
    Localizer["DatePicker_Day_Friday"],
    Localizer["DatePicker_Day_Saturday"],
    Localizer["DatePicker_Day_Sunday"]
  };

  protected void GoToNextMonth()
  {
    _currentDate = _currentDate.AddMonths(1);
    LoadDaysInMonth();
  }

  protected void GoToPreviousMonth()
  {
    _currentDate = _currentDate.AddMonths(-1);
    LoadDaysInMonth();
  }

  /// <summary>
  /// Comparing only the month is enough, because the grid spans at most three consecutive months,
  /// whose numbers all differ.
  /// </summary>
  protected bool IsOffsetDay(DateTime date) => date.Month != _currentDate.Month;

  protected void LoadDaysInMonth()
  {
    _daysInMonth = new();
    var firstDayOfMonth = new DateTime(_currentDate.Year, _currentDate.Month, 1, 0, 0, 0, DateTimeKind.Local);
    var lastDayOfPreviousMonth = firstDayOfMonth.AddDays(-1);
    // DayOfWeek counts Sunday as 0, so subtracting 1 makes Monday 0, and Sunday's −1 becomes 6.
    // For example, a month starting on Wednesday (3) gets offset 2, so Monday and Tuesday come
    // from the previous month.
    var dayOffset = (int)firstDayOfMonth.DayOfWeek - 1;
    dayOffset = dayOffset < 0 ? 6 : dayOffset;

    for (var i = 0; i < dayOffset; i++)
    {
      // With offset 2 this adds the day before the last day and then the last day, in ascending
      // order.
      _daysInMonth.Add(lastDayOfPreviousMonth.AddDays(-(dayOffset - i - 1)));
    }

    var daysInCurrentMonth = DateTime.DaysInMonth(_currentDate.Year, _currentDate.Month);

    for (var i = 0; i < daysInCurrentMonth; i++)
    {
      _daysInMonth.Add(firstDayOfMonth.AddDays(i));
    }

    var firstDayOfNextMonth = new DateTime(_currentDate.Year, _currentDate.Month, 1, 0, 0, 0, DateTimeKind.Local).AddMonths(1);
    // Pads the grid to 42 cells (six weeks), which fits any month because the offset is at most 6
    // and a month has at most 31 days.
    while (_daysInMonth.Count < 42)
    {
      _daysInMonth.Add(firstDayOfNextMonth);
      firstDayOfNextMonth = firstDayOfNextMonth.AddDays(1);
    }
  }

  protected List<string> Months() => new()
  {
    Localizer["DatePicker_Month_January"],
    Localizer["DatePicker_Month_February"],
    Localizer["DatePicker_Month_March"],
    Localizer["DatePicker_Month_April"],
    Localizer["DatePicker_Month_May"],
    Localizer["DatePicker_Month_June"],
    Localizer["DatePicker_Month_July"],
    Localizer["DatePicker_Month_August"],
    Localizer["DatePicker_Month_September"],
    Localizer["DatePicker_Month_October"],
    Localizer["DatePicker_Month_November"],
    Localizer["DatePicker_Month_December"]
  };

  protected override void OnInitialized()
  {
    if (InitialDate != null)
    {
      _currentDate = InitialDate.Value;
    }

    var now = DateTime.Today;
    // Lists the current year and the four years before it, newest first.
    _years = Enumerable.Range(now.Year - 4, 5).Reverse().ToList();

    LoadDaysInMonth();
  }

  protected void SetMonth(string month)
  {
    // A name not in Months() gives IndexOf −1 and so month 0, which makes DaysInMonth throw
    // ArgumentOutOfRangeException.
    var newMonth = Months().IndexOf(month) + 1;
    // Clamps the day, so the 31st moved to a 30-day month becomes the 30th.
    var day = Math.Min(_currentDate.Day, DateTime.DaysInMonth(_currentDate.Year, newMonth));
    _currentDate = new DateTime(_currentDate.Year, newMonth, day, 0, 0, 0, DateTimeKind.Local);
    LoadDaysInMonth();
  }

  protected void SetYear(int year)
  {
    // The same clamp handles leap years: February 29 becomes February 28 in a non-leap year.
    var day = Math.Min(_currentDate.Day, DateTime.DaysInMonth(year, _currentDate.Month));
    _currentDate = new DateTime(year, _currentDate.Month, day, 0, 0, 0, DateTimeKind.Local);
    LoadDaysInMonth();
  }
}
