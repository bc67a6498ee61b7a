/*
 * Request to add subscriptions for a company and tenant. It carries immutable lists of element ids
 * and subscription group ids in a nested record.
 */
using System;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.Models.Subscriptions.Api;

public record AddSubscriptionsRequest
{
  #pragma warning disable IDE1006
  #pragma warning disable CS8618
    public string CompanyId { get; init; }

    public AddSubscriptionsDto AddSubscriptionsRequestDto { get; init; }

    public string TenantId { get; init; }

    public record AddSubscriptionsDto
    {
        /// <summary>
        /// These lists use set rather than init, so they can be replaced after construction.
        /// </summary>
        public ImmutableList<Guid> ElementIds { get; set; }

        public ImmutableList<Guid> SubscriptionGroupIds { get; set; }
    }
  #pragma warning restore CS8618
  #pragma warning restore IDE1006
}
