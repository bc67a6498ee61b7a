namespace Evvitor.App.Canvas.Models.DataTransfer.Counterparts;

/// <summary>
/// The counterpart links handed to the canvas app, keyed by the container id of the diagram
/// element they are shown at.
/// </summary>
public sealed class CounterpartsDto
{
    public IReadOnlyDictionary<Guid, IEnumerable<Counterpart>> Counterparts { get; init; }
}
