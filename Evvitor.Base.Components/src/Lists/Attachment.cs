namespace Evvitor.Base.Components.Lists;

/// <summary>
/// A link attached to an element, as the attachment lists show it.
/// </summary>
public record Attachment
{
    public string Id { get; init; }
    public string Url { get; init; }
    public string MimeType { get; init; }
    public string Name { get; init; }
    public string Property { get; init; }
    public string Title { get; init; }
    /// <summary>
    /// Whether the link was taken over from a related element.
    /// </summary>
    public bool IsAggregated { get; init; }
}
