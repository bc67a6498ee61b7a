using Evvitor.Service.Graphic.Models.Models;

namespace Evvitor.Service.Graphic.Models.DataTransfer.Result;

/// <summary>
/// One shape of a flow diagram and the element it stands for; both ids are GUID strings.
/// </summary>
public sealed class ResultFlowDiagramElement
{
    /// <summary>
    /// The container id of the element the shape stands for.
    /// </summary>
    public string ContainerId { get; set; }

    public FlowDiagramElementProperties Properties { get; set; }

    public string ShapeId { get; set; }
}
