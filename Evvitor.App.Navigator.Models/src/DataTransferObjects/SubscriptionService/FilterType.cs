namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    /// <summary>
    /// Der Filter.
    /// </summary>
    /// <param name="ElementId">Die Element-ID.</param>
    public record FilterType
    {
        /// <summary>
        /// Die Element-ID.
        /// </summary>
        public string ElementId { get; init; } = string.Empty;
    }
}
