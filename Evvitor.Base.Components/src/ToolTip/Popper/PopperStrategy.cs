namespace Evvitor.Base.Components.ToolTip.Popper;

/// <summary>
/// How a floating panel is positioned: against its offset parent (Absolute) or the viewport (Fixed).
/// </summary>
public enum PopperStrategy
{
    Absolute,
    Fixed
}
