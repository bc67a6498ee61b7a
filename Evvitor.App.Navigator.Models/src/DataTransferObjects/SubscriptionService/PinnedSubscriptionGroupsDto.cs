using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using c = System.Collections;
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

/// <summary>
/// Contains the list of subscription groups that are pinned.
/// </summary>
[SuppressMessage(category: "Usage", checkId: "SA1101:Prefix local calls with this",
    Justification = "We reference the namespace 'System.Collections'. This directive results in false positive reports.")]
public record PinnedSubscriptionGroupsDto()
{
    /// <summary>
    /// The subscription groups.
    /// </summary>
    [MaxLength(1_000)]
    public c.Immutable.ImmutableList<SubscriptionGroupDto> Values { get; init; } =
        c.Immutable.ImmutableList<SubscriptionGroupDto>.Empty;
}
