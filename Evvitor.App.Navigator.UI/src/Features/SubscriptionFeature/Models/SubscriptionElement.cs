/*
 * Immutable element record for the subscription feature that holds authorship, type, state,
 * version and image data, and implements IHasImageInformation.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

public record SubscriptionElement : IHasImageInformation
{
    /// <summary>
    /// Starts as an empty list rather than null, so callers can enumerate attachments without a
    /// null check.
    /// </summary>
    public ImmutableList<AttachmentDto> Attachments { get; init; } = ImmutableList<AttachmentDto>.Empty;

    /// <summary>
    /// Defaults to a new User, so member access needs no null check; Responsible follows the same
    /// rule.
    /// </summary>
    public User Author { get; init; } = new();

    /// <summary>
    /// Unlike the other string properties, this one has no default and stays null unless
    /// initialized.
    /// </summary>
    public string BpmnType { get; init; }

    public string ConsolidatedTypeName { get; init; } = string.Empty;
    public string ContainerId { get; init; } = string.Empty;

    public string Description { get; init; } = string.Empty;

    public string Id { get; init; } = string.Empty;

    public string ImageUrl { get; init; } = string.Empty;

    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// Stays null unless set; ValidFrom behaves the same way.
    /// </summary>
    public DateTime? ReleasedOn { get; init; }

    public User Responsible { get; init; } = new();

    public string State { get; init; } = string.Empty;
    public string Type { get; init; } = string.Empty;

    public string TypeName { get; init; } = string.Empty;

    public DateTime? ValidFrom { get; init; }

    public string Version { get; init; } = string.Empty;

    public string VersionId { get; init; } = string.Empty;
}
