namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    using System.Collections.Immutable;

    /// <summary>
    /// Facetten-Ergebnisliste.
    /// </summary>
    /// <typeparam name="T1">Die Typinformation zu den Elementen der Facettenliste.</typeparam>
    /// <typeparam name="T2">Der Item-Typ der Liste.</typeparam>
    /// <param name="Participants">Die Facettenliste.</param>
    /// <param name="ElementTypes">Die Sachtypinformationen.</param>
    public record FacetedValueCollection<T1,T2> : ValueCollection<T2>
    {
        /// <summary>
        /// Die Facettenliste.
        /// </summary>
        public ImmutableList<T1> Participants { get; init; } = ImmutableList<T1>.Empty;

        /// <summary>
        /// Die Sachtypinformationen.
        /// </summary>
        public ImmutableList<AggregatedElementTypeInfo> ElementTypes { get; init; } = ImmutableList<AggregatedElementTypeInfo>.Empty;
    }
}
