using Microsoft.AspNetCore.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.Base.Components.ToolTip.Services;

/// <summary>
/// Places a floating element (tooltip, dropdown panel) next to its reference element in the browser.
/// </summary>
public interface IPopperService
{
    /// <summary>
    /// Positions <paramref name="popper"/> at <paramref name="placement"/> of <paramref name="reference"/>,
    /// moved by <paramref name="offset"/> (along the side, away from it) in pixels; with
    /// <paramref name="matchWidth"/> the popper takes the reference's width.
    /// </summary>
    ValueTask PlaceAsync(ElementReference reference, ElementReference popper, TooltipPlacement placement, double[] offset, PopperStrategy strategy = PopperStrategy.Fixed, bool matchWidth = false);
}
