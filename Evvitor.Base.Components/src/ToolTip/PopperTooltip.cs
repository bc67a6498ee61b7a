/*
 * Wraps the Reference content in a div that listens for hover and focus. Show and Hide set
 * _isShown, and the re-render after each event adds or removes the fixed tooltip div. Placing the
 * tooltip needs its rendered element, so Show only sets _needsPlacing, and OnAfterRenderAsync then
 * calls IPopperService once per showing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.Base.Components.ToolTip.Services;

namespace Evvitor.Base.Components;

/// <summary>
/// Shows the ToolTip fragment next to the Reference fragment while the reference is hovered or
/// focused. Without ForceShow it shows only when the reference's content is cut off (e.g. with
/// ReferenceClasses "truncate").
/// </summary>
public class PopperTooltip : ComponentBase
{
    [Parameter] public RenderFragment Reference { get; set; }
    [Parameter] public RenderFragment ToolTip { get; set; }
    [Parameter] public string ReferenceClasses { get; set; } = string.Empty;
    [Parameter] public bool ForceShow { get; set; }
    [Parameter] public TooltipPlacement Placement { get; set; } = TooltipPlacement.Top;
    [Parameter] public double[] Offset { get; set; } = [0, 8];

    [Inject] private IPopperService PopperService { get; set; } = default!;
    [Inject] private IJSService JSService { get; set; } = default!;

    private ElementReference _reference;
    private ElementReference _tooltip;
    private bool _isShown;
    private bool _needsPlacing;

    private async Task Show()
    {
        // Repeated enter or focus events while the tooltip is shown do nothing, and a missing
        // ToolTip is never shown.
        if (_isShown || ToolTip == null)
        {
            return;
        }
        // Unless ForceShow is set, the browser must report the reference's content as cut off.
        if (!ForceShow && !await JSService.IsTruncatedAsync(_reference))
        {
            return;
        }
        _isShown = true;
        _needsPlacing = true;
    }

    private void Hide()
    {
        _isShown = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // _tooltip is captured only after the div has rendered, so placing happens here. Clearing
        // _needsPlacing first keeps later renders from placing the tooltip again.
        if (_needsPlacing && _isShown)
        {
            _needsPlacing = false;
            await PopperService.PlaceAsync(_reference, _tooltip, Placement, Offset);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ReferenceClasses);
        // Both mouse and focus events drive the tooltip, so keyboard users see it too.
        builder.AddAttribute(2, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, Show));
        builder.AddAttribute(3, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, Hide));
        builder.AddAttribute(4, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, Show));
        builder.AddAttribute(5, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, Hide));
        builder.AddElementReferenceCapture(6, r => _reference = r);
        builder.AddContent(7, Reference);
        builder.CloseElement();

        if (_isShown)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "role", "tooltip");
            // pointer-events-none keeps the tooltip from taking mouse input.
            builder.AddAttribute(10, "class", "sy-tooltip fixed z-50 max-w-xs rounded bg-trueGray-800 px-2 py-1 text-xs text-white shadow pointer-events-none");
            builder.AddElementReferenceCapture(11, r => _tooltip = r);
            builder.AddContent(12, ToolTip);
            builder.CloseElement();
        }
    }
}
