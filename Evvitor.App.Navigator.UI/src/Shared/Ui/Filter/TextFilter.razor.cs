/*
 * A text box whose value reaches the parent through OnValueChanged only after typing pauses. Each
 * input event restarts a 300 ms one-shot timer, and its elapse reports the current text through
 * the renderer. Emptying the box, by typing or with the clear button, is reported at once. Pasted
 * text goes separately to OnValuePasted. OnInitialized creates the timer and Dispose detaches and
 * releases it, while the Type parameter picks the CSS for the wrapper and the input.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using System;
using System.Threading.Tasks;
using System.Timers;
using Evvitor.Base.Components;
using Timer = System.Timers.Timer;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public partial class TextFilter : ComponentBase, IDisposable
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Interval in milliseconds for System.Timers.Timer.
    /// </summary>
    private const int InputTimeout = 300;
    /// <summary>
    /// Makes a repeated Dispose call a no-op.
    /// </summary>
    private bool _disposedValue;
    /// <summary>
    /// Text the timer reports; it is reset to Value on every parameter set, so a pending report
    /// then carries Value instead of the typed text.
    /// </summary>
    private string _value;
    private string InputCss { get; set; }
    private string OuterCss { get; set; }
    private Timer Timer { get; set; }

    [Parameter]
    public string HtmlIdentifier { get; set; } = Guid.NewGuid().ToString();

    [Parameter]
    public string Icon { get; init; } = "fas fa-filter";

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public EventCallback<string> OnValueChanged { get; init; }

    [Parameter]
    public EventCallback<string> OnValuePasted { get; init; }

    [Parameter]
    public bool OutlineAlwaysVisible { get; init; }

    [Parameter]
    public string Placeholder { get; init; }

    [Parameter]
    public TextFilterType Type { get; init; }

    [Parameter]
    public string Value { get; init; }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                // Timer is only created in OnInitialized, so it is null if the component is
                // disposed before that.
                if (Timer is not null)
                {
                    // The handler is detached before disposal, so no later elapse reaches this
                    // component.
                    Timer.Elapsed -= TimerElapsedHandler;
                    Timer?.Dispose();
                }
            }

            _disposedValue = true;
        }
    }

    protected override void OnInitialized()
    {
        Timer = new Timer(InputTimeout);
        Timer.Elapsed += TimerElapsedHandler;
        // One elapse per Start, so a pause gives a single report instead of one every 300 ms.
        Timer.AutoReset = false;
    }

    protected override void OnParametersSet()
    {
        _value = Value;

        // White adds an inset ring, always or only while focused depending on
        // OutlineAlwaysVisible; Modern and FullWidth share the same wrapper classes, and any other
        // type gets the narrow default.
        OuterCss = Type switch
        {
            TextFilterType.White =>
                "relative bg-white rounded-lg flex-1 flex space-x-1 md:space-x-2 p-2 transition-all duration-300 " + (OutlineAlwaysVisible
                    ? "ring-2 ring-inset ring-trueGray-200"
                    : "focus-within:ring-2 focus-within:ring-inset focus-within:ring-trueGray-200"),
            TextFilterType.Modern => "w-full flex-1 relative",
            TextFilterType.FullWidth => "w-full flex-1 relative",
            _ => "w-full md:w-1/3 flex-1 md:max-w-sm relative"
        };
        InputCss = Type switch
        {
            TextFilterType.White =>
                "placeholder-trueGray-400 border-transparent focus:border-transparent focus:ring-transparent box-border flex-1 w-full text-sm md:text-base py-2 pl-2 pr-7 md:pr-9 outline-none",
            TextFilterType.Modern =>
                "shadow-sm focus:ring-blue-600 focus:border-blue-600 block w-full sm:text-sm bg-white border-2 border-trueGray-200 rounded-md placeholder-trueGray-400",
            _ =>
                "px-4 py-2 pr-10 bg-trueGray-200 outline-none text-sm text-trueGray-600 placeholder-trueGray-400 border-0 focus:ring-2 focus:ring-trueGray-300 block w-full rounded-md"
        };
    }

    private string GetId()
    {
        // HtmlIdentifier defaults to a new GUID per instance; if it is set to null, the id becomes
        // "typefilter".
        return (HtmlIdentifier ?? nameof(TypeFilter)).ToLower();
    }

    private async void OnClickXHandler()
    {
        // The cleared value is reported straight away rather than through the timer.
        _value = string.Empty;
        await OnValueChanged.InvokeAsync(_value);
    }

    private async Task OnInputHandler(ChangeEventArgs e)
    {
        // A non-string value becomes null, which counts as empty below.
        _value = e.Value as string;

        // Emptying the box skips the pause, so the filter is dropped without delay.
        if (string.IsNullOrEmpty(_value))
        {
            await OnValueChanged.InvokeAsync(_value);
        }
        else
        {
            // Stop then Start restarts the countdown: typing "abc" with keys under 300 ms apart
            // gives one report of "abc", 300 ms after the last key.
            Timer.Stop();
            Timer.Start();
        }
    }

    private async Task OnPasteHandler(PasteDataExtensionEventArgs e)
    {
        var pastedData = e.PastedData;
        // An empty paste raises nothing.
        if (!string.IsNullOrEmpty(pastedData))
        {
            await OnValuePasted.InvokeAsync(pastedData);
        }
    }

    /// <summary>
    /// Fires on the timer's thread, hands the work to the renderer and reports whatever text is
    /// current when the pause ends.
    /// </summary>
    private async void TimerElapsedHandler(object source, ElapsedEventArgs e)
    {
        try
        {
            await InvokeAsync(() => OnValueChanged.InvokeAsync(_value));
        }
        catch (Exception exception)
        {
            // An error in the callback goes to the renderer, like one from an input event, instead
            // of escaping onto the timer thread.
            await DispatchExceptionAsync(exception);
        }
    }
}
