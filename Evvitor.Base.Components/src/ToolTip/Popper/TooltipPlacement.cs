namespace Evvitor.Base.Components.ToolTip.Popper;

/// <summary>
/// Where a tooltip or dropdown sits relative to its reference: the side, then the alignment along
/// that side (Start/End).
/// </summary>
public enum TooltipPlacement
{
    Top,
    Bottom,
    BottomStart,
    BottomEnd,
    Left,
    LeftStart
}
