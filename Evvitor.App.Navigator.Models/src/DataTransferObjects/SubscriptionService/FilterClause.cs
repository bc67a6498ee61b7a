namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Die Filter-Klausel.
    /// </summary>
    /// <param name="FilterTypes">Die Filter-Typen.</param>
    public record FilterClause
    {
        /// <summary>
        /// Die Filter-Typen.
        /// </summary>
        public System.Collections.Generic.IEnumerable<FilterType> FilterTypes { get; init; } = System.Linq.Enumerable.Empty<FilterType>();
    }
}
