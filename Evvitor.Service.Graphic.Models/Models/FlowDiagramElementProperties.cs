namespace Evvitor.Service.Graphic.Models.Models;

/// <summary>
/// The properties of the element a diagram shape stands for.
/// </summary>
public sealed class FlowDiagramElementProperties
{
    /// <summary>
    /// The element's type id, e.g. "task" or "evStart".
    /// </summary>
    public string Type { get; set; }
}
