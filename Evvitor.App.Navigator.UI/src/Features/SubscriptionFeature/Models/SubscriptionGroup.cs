/*
 * Immutable UI model of a subscription group that holds its filter clauses, people, subscriptions,
 * titles and status flags. Every collection defaults to an empty immutable instance, so a new
 * group never holds null lists, and changes are made through `with` copies.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

public record SubscriptionGroup
{
    public ImmutableList<ImmutableList<UiElement>> FilterClauses { get; init; } = ImmutableList<ImmutableList<UiElement>>.Empty;
    public Guid Id { get; init; }
    public ImmutableList<User> Owners { get; init; } = ImmutableList<User>.Empty;
    /// <summary>
    /// This count is stored apart from Subscriptions, and nothing here keeps the two in step.
    /// </summary>
    public int SubscriptionCount { get; init; }
    public ImmutableList<SubscriptionElement> Subscriptions { get; init; } = ImmutableList<SubscriptionElement>.Empty;
    public ImmutableDictionary<string, string> Titles { get; init; } = ImmutableDictionary<string, string>.Empty;
    public SubscriptionGroupType Type { get; init; } = SubscriptionGroupType.Global;
    public bool IsOwned { get; init; }
    public bool IsShared { get; init; }
    public bool IsInvited { get; init; }
    public bool IsDefault { get; init; }
    public ImmutableList<User> Users { get; init; } = ImmutableList<User>.Empty;
}
