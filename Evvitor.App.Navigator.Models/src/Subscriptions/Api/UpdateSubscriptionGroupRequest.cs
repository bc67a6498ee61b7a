/*
 * Request record for patching one subscription group, identified by company, tenant and group ids.
 * The nested PatchDto carries the change as add and remove id lists, filter clauses given as lists
 * of Guid lists, and a string-to-string Titles map.
 */
using System;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.Subscriptions.Api
{
    public record UpdateSubscriptionGroupRequest
    {
        public string CompanyId { get; init; }
        public PatchSubscriptionGroupDto PatchDto { get; init; }
        public string TenantId { get; init; }
        public string GroupId { get; init; }
        /// <summary>
        /// Every member is init-only and immutable, but any of them may be null when not set.
        /// Record equality compares these collections by reference.
        /// </summary>
        public record PatchSubscriptionGroupDto
        {

            public ImmutableList<string> AddedOwnerIds { get; init; }
            public ImmutableList<string> AddedSubscriptionIds { get; init; }
            public ImmutableList<string> AddedUserIds { get; init; }
            public ImmutableList<ImmutableList<Guid>> FilterClauses { get; init; }
            public ImmutableList<string> RemovedOwnerIds { get; init; }
            public ImmutableList<string> RemovedSubscriptionIds { get; init; }
            public ImmutableList<string> RemovedUserIds { get; init; }
            public ImmutableDictionary<string, string> Titles { get; init; }
        }
    }
}
