using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using c = System.Collections;
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// Represents a subscribed Evvitor element.
/// </summary>
[SuppressMessage(category: "Usage", checkId: "SA1101:Prefix local calls with this",
    Justification = "We reference the namespace 'System.Collections'. This directive results in false positive reports.")]
public record SubscriptionDto
{
    /// <summary>
    /// The Evvitor attachments.
    /// </summary>
    [MaxLength(length: 10)]
    public ImmutableList<AttachmentDto> Attachments { get; init; } = ImmutableList<AttachmentDto>.Empty;

    /// <summary>
    /// The Evvitor author.
    /// </summary>
    public AuthorDto Author { get; init; } = new();

    /// <summary>
    /// The Evvitor consolidated type name.
    /// </summary>
    [MaxLength(length: 256)]
    public string ConsolidatedTypeName { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor container identifier.
    /// </summary>
    [MaxLength(length: 64)]
    public string ContainerId { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor description.
    /// </summary>
    [MaxLength(length: 1024)]
    public string Description { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor element identifier.
    /// </summary>
    [MaxLength(length: 64)]
    public string Id { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor element type image URL.
    /// </summary>
    [MaxLength(length: 1024)]
    public string ImageUrl { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor element name.
    /// </summary>
    [MaxLength(length: 256)]
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor release date.
    /// </summary>
    public DateTime? ReleasedOn { get; init; }

    /// <summary>
    /// The Evvitor responsible.
    /// </summary>
    public ResponsibleDto Responsible { get; init; } = new();

    /// <summary>
    /// The Evvitor state.
    /// </summary>
    [MaxLength(length: 32)]
    public string State { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor element type.
    /// </summary>
    [MaxLength(length: 256)]
    public string Type { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor element type name.
    /// </summary>
    [MaxLength(length: 32)]
    public string TypeName { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor from date.
    /// </summary>
    public DateTime? ValidFrom { get; init; }

    /// <summary>
    /// The Evvitor version.
    /// </summary>
    [MaxLength(length: 32)]
    public string Version { get; init; } = string.Empty;

    /// <summary>
    /// The Evvitor version identifier.
    /// </summary>
    [MaxLength(length: 64)]
    public string VersionId { get; init; } = string.Empty;
}
