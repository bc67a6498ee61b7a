/*
 * One aggregated element-type entry with area, type keys and a count, as listed in
 * FacetedValueCollection.ElementTypes.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    public class AggregatedElementTypeInfo
    {
        /// <summary>
        /// These strings have no initializers, so any left unset stay null.
        /// </summary>
        public string AreaKey { get; init; }

        public string AreaName { get; init; }

        public string ConsolidatedTypeKey { get; init; }

        public string ConsolidatedTypeName { get; init; }

        public long Count { get; init; }

        public string StereoTypeKey { get; init; }

        public string TypeKey { get; init; }
    }
}
