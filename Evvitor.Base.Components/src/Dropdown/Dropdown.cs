/*
 * Keeps the open state in IsDropdownOpen and changes it only through SetOpen, which redraws and
 * then raises OnToggle followed by OnOpen or OnClose. Toggle clicks, hover enter and leave, and
 * panel clicks all call SetOpen. Outside clicks come from the wrapping OutsideHandleContainer as a
 * plain Action into HideDropdown. After the render that first shows the panel, OnAfterRenderAsync
 * asks PopperService to place the panel against the toggle, using the two element references
 * captured while rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.Base.Components.ToolTip.Services;

namespace Evvitor.Base.Components;

/// <summary>
/// A Toggle fragment that opens and closes a floating panel with the Content fragment (on click,
/// or while hovered with ToggleOnHover). A click outside closes it, and with HideOnClick so does a
/// click inside the panel; the caller's own handlers in Content report the chosen item.
/// </summary>
public class Dropdown : ComponentBase
{
    [Parameter] public RenderFragment Toggle { get; set; }
    [Parameter] public RenderFragment Content { get; set; }
    [Parameter] public TooltipPlacement Placement { get; set; } = TooltipPlacement.BottomStart;
    [Parameter] public double[] Offset { get; set; } = [0, 4];
    /// <summary>
    /// Strategy goes to PopperService and also sets the panel's inline position (fixed or
    /// absolute), so the two stay consistent.
    /// </summary>
    [Parameter] public PopperStrategy Strategy { get; set; } = PopperStrategy.Fixed;
    [Parameter] public bool HideOnClick { get; set; }
    [Parameter] public bool ToggleOnHover { get; set; }
    /// <summary>
    /// The panel takes the toggle's width.
    /// </summary>
    [Parameter] public bool FullWidth { get; set; }
    [Parameter] public string WrapperClasses { get; set; } = string.Empty;
    [Parameter] public string InnerClasses { get; set; } = string.Empty;
    /// <summary>
    /// Raised on every opening and closing.
    /// </summary>
    [Parameter] public EventCallback OnToggle { get; set; }
    [Parameter] public EventCallback OnOpen { get; set; }
    [Parameter] public EventCallback OnClose { get; set; }

    [Inject] private IPopperService PopperService { get; set; } = default!;

    public bool IsDropdownOpen { get; private set; }

    private ElementReference _toggle;
    private ElementReference _panel;
    /// <summary>
    /// Set on each opening and cleared before placing, so the panel is placed once per opening and
    /// not again on later redraws while it stays open.
    /// </summary>
    private bool _needsPlacing;

    /// <summary>
    /// Closes the panel (e.g. after the caller handled a choice).
    /// </summary>
    public void HideDropdown()
    {
        // Called as an Action outside Blazor's event handling, so InvokeAsync runs SetOpen on the
        // renderer's dispatcher, where StateHasChanged is allowed; the task is not awaited.
        if (IsDropdownOpen)
        {
            _ = InvokeAsync(() => SetOpen(false));
        }
    }

    private async Task SetOpen(bool open)
    {
        // Repeated requests for the current state, such as another mouseenter while open, end
        // here, so the callbacks fire only on real changes.
        if (open == IsDropdownOpen)
        {
            return;
        }
        IsDropdownOpen = open;
        _needsPlacing = open;
        // Redraws before awaiting the callbacks, so the panel appears or disappears without
        // waiting for the caller's handlers.
        StateHasChanged();
        await OnToggle.InvokeAsync();
        await (open ? OnOpen : OnClose).InvokeAsync();
    }

    /// <summary>
    /// Clicks on items inside Content bubble up to the panel's onclick; without HideOnClick they
    /// leave the panel open.
    /// </summary>
    private Task OnPanelClick() => HideOnClick ? SetOpen(false) : Task.CompletedTask;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // _panel is captured only in a render where the panel exists, so placing waits for that
        // render whatever firstRender is.
        if (_needsPlacing && IsDropdownOpen)
        {
            _needsPlacing = false;
            await PopperService.PlaceAsync(_toggle, _panel, Placement, Offset, Strategy, FullWidth);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<OutsideHandleContainer>(0);
        // The cast matches the container's Action parameter, so HideDropdown must do its own
        // dispatching and redraw.
        builder.AddComponentParameter(1, nameof(OutsideHandleContainer.OnClickOutside), (Action)HideDropdown);
        // Both the toggle and the panel render inside the container, so clicks on either do not
        // count as outside.
        builder.AddComponentParameter(2, nameof(OutsideHandleContainer.ChildContent), (RenderFragment)BuildDropdown);
        builder.CloseComponent();
    }

    private void BuildDropdown(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // With FullWidth the wrapper stretches across its parent; otherwise it is inline-block
        // around the toggle.
        builder.AddAttribute(1, "class", "relative" + (FullWidth ? " w-full" : " inline-block"));
        // Enter and leave sit on the wrapper, which also holds the panel, so moving the pointer
        // from the toggle into the panel keeps it open.
        if (ToggleOnHover)
        {
            builder.AddAttribute(2, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetOpen(true)));
            builder.AddAttribute(3, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetOpen(false)));
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "data-id", "dropdown-toggle");
        builder.AddAttribute(6, "aria-expanded", IsDropdownOpen ? "true" : "false");
        // In hover mode a click does not toggle, so the two ways of opening do not work against
        // each other.
        if (!ToggleOnHover)
        {
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetOpen(!IsDropdownOpen)));
        }
        builder.AddElementReferenceCapture(8, r => _toggle = r);
        builder.AddContent(9, Toggle);
        builder.CloseElement();

        // The panel and its Content exist in the tree only while open; closing removes them.
        if (IsDropdownOpen)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "data-id", "dropdown-content");
            builder.AddAttribute(12, "class", $"z-50 rounded bg-white shadow-lg {WrapperClasses}");
            builder.AddAttribute(13, "style", Strategy == PopperStrategy.Fixed ? "position: fixed;" : "position: absolute;");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPanelClick));
            builder.AddElementReferenceCapture(15, r => _panel = r);
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", InnerClasses);
            builder.AddContent(18, Content);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
