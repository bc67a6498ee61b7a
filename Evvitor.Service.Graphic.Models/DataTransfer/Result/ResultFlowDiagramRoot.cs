namespace Evvitor.Service.Graphic.Models.DataTransfer.Result;

/// <summary>
/// A flow diagram as its graphic JSON holds it: the shapes drawn for the diagram's elements.
/// </summary>
public sealed class ResultFlowDiagramRoot
{
    public List<ResultFlowDiagramElement> Elements { get; set; }
}
