/*
 * Renders a text input and tracks whether it is a required field that is currently blank. That
 * flag turns the focus ring and border red. Every committed value goes to `OnValueChange`. For
 * required fields, the blank-or-not result also goes to `OnActiveRequiredField`. The same check
 * runs once at initialization with the starting `Value`, so the parent learns the initial state
 * before the user types anything.
 */
using System.Text.Json;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class FormInput : ComponentBase
{
    /// <summary>
    /// True only while `IsRequired` is set and the current value is null, empty or whitespace. It
    /// drives the red styling in `BuildRenderTree`.
    /// </summary>
    private bool _isActiveRequiredField;
    private bool _isRequired;

    [Parameter] public string? Icon { get; set; }
    [Parameter] public bool IsDisabled { get; init; }

    [Parameter]
    public bool IsRequired
    {
        get => _isRequired;
        // The flag is derived from `Value` at the moment this parameter is applied. Turning
        // `IsRequired` off clears the red state immediately.
        set
        {
            _isRequired = value;
            if (_isRequired)
            {
                _isActiveRequiredField = string.IsNullOrWhiteSpace(Value);
            }
            else
            {
                _isActiveRequiredField = false;
            }
        }
    }

    [Parameter] public string Name { get; init; } = null!;
    [Parameter] public EventCallback<bool> OnActiveRequiredField { get; init; }
    [Parameter] public EventCallback<string> OnValueChange { get; init; }
    [Parameter] public string? Placeholder { get; init; }
    [Parameter] public string Type { get; init; } = null!;
    [Parameter] public string? Value { get; set; }

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    protected override Task OnInitializedAsync()
    {
        // Runs the same path as a user change, reporting the initial value and its required-field
        // state to the parent.
        InvokeAsync(() => OnValueChanged(Value!));
        return base.OnInitializedAsync();
    }

    private async Task OnValueChanged(string value)
    {
        // For example, with `IsRequired` true and "  " entered, `isInvalidValue` is true. The
        // parent then receives "  " and then true, and the input renders red.
        bool isInvalidValue = string.IsNullOrWhiteSpace(value);
        // The value is reported before the validity flag, so the parent already holds the new
        // value when it handles validity.
        await OnValueChange.InvokeAsync(value);
        if (IsRequired)
        {
            await OnActiveRequiredField.InvokeAsync(isInvalidValue);
            _isActiveRequiredField = isInvalidValue;
        }
        else
        {
            _isActiveRequiredField = false;
        }
    }

    /// <summary>
    /// Bound to the DOM change event, which fires when an edit is committed, not on every
    /// keystroke.
    /// </summary>
    private async Task ValueChanged(ChangeEventArgs args) => await OnValueChanged((string)args.Value!);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        string ringCss = _isActiveRequiredField ? "ring-red-600" : "ring-blue-600";
        string borderCss = _isActiveRequiredField ? "border-red-600" : "border-blue-600";
        string backgroundCss = IsDisabled ? "bg-gray-300" : "bg-gray-100";
        // With an active required error and the input enabled, the focus classes become
        // "focus:ring-red-600 focus:border-red-600" on a `bg-gray-100` background.
        string inputCss = "shadow-sm focus:" + ringCss + " focus:" + borderCss + " block w-full sm:text-sm " +
                          backgroundCss + " border-2 border-trueGray-400 rounded-md placeholder-trueGray-400";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");

        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "for", Name);
        builder.AddAttribute(4, "class", "sr-only");
        // The label is screen-reader only, and its text is the current value, not the placeholder.
        builder.AddContent(5, Value);
        builder.CloseElement();
        builder.AddMarkupContent(6, "\r\n    ");

        builder.OpenElement(7, "input");
        builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ValueChanged));
        // Blazor omits a boolean attribute whose value is false, so `disabled` appears only when
        // `IsDisabled` is true.
        builder.AddAttribute(9, "disabled", IsDisabled);
        builder.AddAttribute(10, "class", inputCss);
        builder.AddAttribute(11, "id", Name);
        builder.AddAttribute(12, "name", Name);
        builder.AddAttribute(13, "placeholder", Placeholder);
        builder.AddAttribute(14, "type", Type);
        builder.AddAttribute(15, "value", Value);
        builder.CloseElement();

        // An optional icon is drawn inside the input's right edge, vertically centred over the
        // field.
        if (!string.IsNullOrWhiteSpace(Icon))
        {
            builder.OpenElement(16, "i");
            builder.AddAttribute(17, "class", Icon + " absolute right-4 top-1/2 -translate-y-1/2");
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
