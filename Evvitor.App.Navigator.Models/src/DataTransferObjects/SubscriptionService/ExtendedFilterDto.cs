namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    using System.Collections.Immutable;

    /// <summary>
    /// Erweiterter Filter.
    /// </summary>
    /// <param name="Values">Die Werte.</param>
    public record ExtendedFilterDto
    {
        /// <summary>
        /// Die Werte.
        /// </summary>
        public ImmutableList<ImmutableList<FilterTypeDto>>? Values { get; init; }
    }
}
