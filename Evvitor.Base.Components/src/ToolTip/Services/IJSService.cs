using Microsoft.AspNetCore.Components;

namespace Evvitor.Base.Components.ToolTip.Services;

/// <summary>
/// Browser look-ups the tooltip components need.
/// </summary>
public interface IJSService
{
    /// <summary>
    /// Whether the element's content is cut off (wider or taller than the element shows).
    /// </summary>
    ValueTask<bool> IsTruncatedAsync(ElementReference element);
}
