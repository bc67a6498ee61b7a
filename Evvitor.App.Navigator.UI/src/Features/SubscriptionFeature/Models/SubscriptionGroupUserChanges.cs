/*
 * Pairs pending owner changes with pending member changes for a group. Both start empty, and
 * Deconstruct lets callers unpack them into two variables.
 */
namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

public record SubscriptionGroupUserChanges
{
    public UserGroupAffiliationChanges OwnerChanges { get; init; } = new();
    public UserGroupAffiliationChanges MemberChanges { get; init; } = new();

    public void Deconstruct(out UserGroupAffiliationChanges ownerChanges, out UserGroupAffiliationChanges memberChanges)
    {
        ownerChanges = OwnerChanges;
        memberChanges = MemberChanges;
    }
}
