/*
 * Wraps one list of strings, empty by default and replaceable through its setter.
 */
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;

public record SubscriptionWithSubscriptionGroupDto
{
    public ImmutableList<string> Values { get; set; } = ImmutableList<string>.Empty;
}
