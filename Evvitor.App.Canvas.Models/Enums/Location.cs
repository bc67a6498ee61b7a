namespace Evvitor.App.Canvas.Models.Enums;

/// <summary>
/// The side of a diagram element a counterpart link sits on: In for links coming in (predecessors),
/// Out for links going out (successors).
/// </summary>
public enum Location
{
    In,
    Out
}
