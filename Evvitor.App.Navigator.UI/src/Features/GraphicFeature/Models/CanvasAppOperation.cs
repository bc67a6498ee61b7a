using System;
using Evvitor.App.Canvas.Models;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

/// <summary>
/// Represents a operation of the canvas action, which are evaluated in the blazor component.
/// </summary>
public record CanvasAppOperation(string Method, params object[] Args)
{
    /// <summary>
    /// Replaces a null argument array with an empty one, so consumers can always enumerate Args
    /// without a null check.
    /// </summary>
    public object[] Args { get; init; } = Args ?? Array.Empty<object>();
}
