/*
 * Lets the user choose a start and end day and hour for live data, saves that range per user in
 * browser local storage and pushes it into the Fluxor global state. On init it subscribes to the
 * global live-data info and user selections and defaults to yesterday at midnight. If the user has
 * a stored range, it restores that range and dispatches it as UTC. Preset clicks, date callbacks
 * and hour clicks only change pending fields. OnSave merges each day with its hour, stores local
 * times, dispatches UTC times and then requests a load.
 */
using System.Globalization;

using Blazored.LocalStorage;

using Fluxor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public partial class TimeFramePicker : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject]
    private IStateSelection<GlobalState, Evvitor.App.Navigator.Models.Configuration.LiveDataInfo> LiveDataInfo { get; init; }

    [Inject]
    private ILocalStorageService LocalStorageService { get; init; }

    [Inject]
    private INavigationService NavigationService { get; set; }
    
    [Parameter]
    public List<RangePreset> DateRanges { get; init; }

    [Parameter]
    public Guid ElementId { get; init; }

    private DateTime? CurrentEndDate { get; set; }

    private DateTime? CurrentStartDate { get; set; }

    private DateTime? EndDate { get; set; }

    private TimeSpan EndTime { get; set; }

    private Evvitor.Base.Components.Dropdown TimeFramePickerDropdownRef { get; set; }

    [Parameter]
    public Dictionary<int, int> LiveDataMappingPerTimeRange { get; init; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IStateSelection<GlobalState, Evvitor.App.Navigator.Models.DataTransferObjects.UserDto> UserInfo { get; init; }

    private List<string> TimeRanges { get; set; } = new List<string>
    {
        "0:00", "1:00", "2:00", "3:00", "4:00", "5:00", "6:00", "7:00", "8:00", "9:00", "10:00", "11:00", "12:00",
        "13:00", "14:00", "15:00", "16:00", "17:00", "18:00", "19:00", "20:00", "21:00", "22:00", "23:00", "24:00"
    };

    private DateTime? StartDate { get; set; }

    private TimeSpan StartTime { get; set; }

    /// <summary>
    /// Turns an hour label from TimeRanges into a TimeSpan; for example "7:00" matches h\:mm and
    /// gives 07:00:00.
    /// </summary>
    private static TimeSpan FormatTime(string time)
    {
        const string format1 = @"h\:mm\:ss";     //Single-digit of hours
        const string format2 = @"hh\:mm\:ss";    //Double-digit of hours
        const string format3 = @"h\:mm";         //Single-digit of hours, no seconds
        const string format4 = @"hh\:mm";        //Double-digit of hours, no seconds

        if (TimeSpan.TryParseExact(time, new[] { format1, format2, format3, format4 }, CultureInfo.InvariantCulture, out var parsedTime))
        {
            return parsedTime;
        }

        // hh allows at most 23, so "24:00" is mapped to the last second of the day, like the
        // default end time.
        if (time == "24:00")
        {
            return new TimeSpan(23, 59, 59);
        }

        // Any other string that fits none of the formats falls back to noon rather than failing.
        return new TimeSpan(12, 0, 0);
    }
    
    protected override async Task OnInitializedAsync()
    {
        // First, subscribe to state changes
        LiveDataInfo.Select(state => state.LiveDataInfo);
        // Both selections must be active before UserInfo.Value is read below, because the stored
        // range is keyed by the user's Id.
        UserInfo.Select(state => state.UserInfo);
        
        // Set the initial time values
        StartTime = TimeSpan.Zero;
        EndTime = new TimeSpan(23, 59, 59);

        // EndDate stays null here, so a save without a chosen end day ends on the start day.
        StartDate = DateTime.Today.ToLocalTime().AddDays(-1);
        CurrentStartDate = StartDate;

        // OnSave stores local times, so the restored dates are converted to UTC before dispatch,
        // matching what OnSave dispatches.
        var storedLiveDataInfo = await LocalStorageUtils.GetLiveDataInfoInSpecificTimeRange(LocalStorageService, UserInfo.Value.Id);

        if (storedLiveDataInfo != null)
        {
            StartDate = storedLiveDataInfo.StartDate;
            CurrentStartDate = StartDate;

            EndDate = storedLiveDataInfo.EndDate;
            CurrentEndDate = EndDate;

            // The with expression copies the current state record and replaces only the two dates,
            // keeping ShowLiveData and every other field.
            Dispatcher.Dispatch(new SetLiveDataInfoAction(LiveDataInfo.Value with
            {
                StartDate = StartDate!.Value.ToUniversalTime(),
                EndDate = EndDate!.Value.ToUniversalTime(),
            }));
        }

        await base.OnInitializedAsync();
    }

    private void HandleEndTimeClick(string endTime) =>
        EndTime = FormatTime(endTime);

    private void HandlePresetClick(RangePreset rangePreset)
    {
        // The preset is looked up again by Id in DateRanges; if no entry matches, both dates fall
        // back to the current moment.
        var selectedPreset = DateRanges.Find(x => x.Id == rangePreset.Id);
        StartDate = selectedPreset?.StartDate ?? DateTime.Now;
        EndDate = selectedPreset?.EndDate ?? DateTime.Now;
    }

    private void HandleStartTimeClick(string startTime) =>
        StartTime = FormatTime(startTime);

    /// <summary>
    /// Cancel only closes the dropdown, so unsaved date and hour choices remain for the next time
    /// it opens.
    /// </summary>
    private void OnCancel() => TimeFramePickerDropdownRef?.HideDropdown();

    private void OnEndDateChanged(DateTime? date) => EndDate = date;

    private async Task OnSave()
    {
        // The Current* values are taken before the hours are merged in, so they hold the dates as
        // picked or restored.
        CurrentStartDate = StartDate;
        CurrentEndDate = EndDate;
        
        if (StartDate != null)
        {
            // Only the day is kept from StartDate and the time comes from StartTime, so a day
            // picked with 6:00 becomes that day at 06:00:00 with no milliseconds.
            StartDate = new DateTime(StartDate.Value.Year, StartDate.Value.Month, StartDate.Value.Day, StartTime.Hours, StartTime.Minutes, StartTime.Seconds, DateTimeKind.Local);

            if (EndDate != null)
            {
                EndDate = new DateTime(EndDate.Value.Year, EndDate.Value.Month, EndDate.Value.Day, EndTime.Hours, EndTime.Minutes, EndTime.Seconds, DateTimeKind.Local);
            }
            else
            {
                // With no end day chosen, the range ends on the start day at EndTime, which is
                // 23:59:59 by default.
                EndDate = new DateTime(StartDate.Value.Year, StartDate.Value.Month, StartDate.Value.Day, EndTime.Hours, EndTime.Minutes, EndTime.Seconds, DateTimeKind.Local);
            }

            var localStorageDataInfo = new Evvitor.App.Navigator.Models.Configuration.LiveDataInfo()
            {
                StartDate = StartDate.Value,
                EndDate = EndDate.Value,
                ShowLiveData = LiveDataInfo.Value.ShowLiveData,
            };

            // Local storage gets local times; the state dispatch below gets UTC.
            await LocalStorageUtils.SetLiveDataInfoInSpecificTimeRange(LocalStorageService, UserInfo.Value.Id, localStorageDataInfo);
            
            Dispatcher.Dispatch(new SetLiveDataInfoAction(LiveDataInfo.Value with
            {
                StartDate = StartDate.Value.ToUniversalTime(),
                EndDate = EndDate.Value.ToUniversalTime(),
            }));
            // The load is requested only after the new range has been dispatched, with the loading
            // flag set on a copy of the current state.
            Dispatcher.Dispatch(new LoadLiveDataAction(LiveDataInfo.Value with
            {
                IsLiveDataLoading = true,
            }));
        }

        // The dropdown closes even when StartDate is null and nothing was saved.
        TimeFramePickerDropdownRef?.HideDropdown();
    }

    private void OnStartDateChanged(DateTime? date) => StartDate = date;
}
