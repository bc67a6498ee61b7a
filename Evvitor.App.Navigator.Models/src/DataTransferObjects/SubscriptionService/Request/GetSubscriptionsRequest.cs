/*
 * Carries the inputs for a subscription listing request: company, group and tenant identifiers,
 * plus a nested payload with culture, paging, sort order, filter and an optional subscription id.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.Request;

public record GetSubscriptionsRequest
{
    /// <summary>
    /// The null! initializers hide the compiler warning only, so these members stay null unless set
    /// in an object initializer.
    /// </summary>
    public string CompanyId { get; init; } = null!;
    public string GroupId { get; init; } = null!;
    public GetSubscriptionsDto GetSubscriptionsRequestDto { get; init; } = null!;
    public string TenantId { get; init; } = null!;

    public record GetSubscriptionsDto
    {
        public string? CultureName { get; init; } = null;
        public Paging Paging { get; init; } = null!;
        public SortOrder SortOrder { get; init; }
        public SubscriptionFilter SubscriptionFilter { get; init; } = null!;
        /// <summary>
        /// Unlike every other member here, this has a public setter and can change after
        /// construction.
        /// </summary>
        public string? SubscriptionId { get; set; }
    }
}
