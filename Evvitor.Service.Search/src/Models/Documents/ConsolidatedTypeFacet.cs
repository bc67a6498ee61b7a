/*
 * Flat init-only record holding key and name strings for area, consolidated type, facet,
 * stereotype and type, plus an Lcid.
 */
namespace Evvitor.Service.Search.Models.Documents
{
    public record ConsolidatedTypeFacet
    {
        public string AreaKey { get; init; }
        public string AreaName { get; init; }
        public string ConsolidatedTypeKey { get; init; }
        public string ConsolidatedTypeName { get; init; }
        public string FacetKey { get; init; }
        public string FacetName { get; init; }
        /// <summary>
        /// Lcid is a non-nullable int, so it is 0 unless initialised.
        /// </summary>
        public int Lcid { get; init; }
        public string StereoTypeKey { get; init; }
        public string StereotypeName { get; init; }
        public string TypeKey { get; init; }
        public string TypeName { get; init; }
    }
}
