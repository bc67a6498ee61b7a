using Evvitor.App.Canvas.Models.Enums;

namespace Evvitor.App.Canvas.Models.DataTransfer.Counterparts;

/// <summary>
/// A link the canvas app shows at a diagram element to another element. A record, so two links
/// with the same values are equal.
/// </summary>
public sealed record Counterpart
{
    /// <summary>
    /// The name the links are grouped under (the Navigator passes its "navigate to" text).
    /// </summary>
    public string Group { get; init; }

    /// <summary>
    /// "{versionId}_{containerId}" of the linked element.
    /// </summary>
    public string Id { get; init; }

    public string Label { get; init; }

    public Location Location { get; init; }

    /// <summary>
    /// What following the link does, e.g. "navigation_graphic" or "navigation_journal".
    /// </summary>
    public string Type { get; init; }
}
