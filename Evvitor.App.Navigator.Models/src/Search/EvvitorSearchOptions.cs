/*
 * Holds general search options. When EnableFacets is set, it requests consolidated-type,
 * participant and organization facets; otherwise Facets returns null, the same as the base.
 */
namespace Evvitor.App.Navigator.Models.Search
{
    public record EvvitorSearchOptions : EvvitorSearchOptionsBase
    {
        private const string FACETS_ALL = "ConsolidatedTypeFacet,count:1000;ParticipantsFacet,count:2000;OrganizationsFacet,count:1000";

        private bool _enableFacets;

        public bool EnableFacets
        {
            get { return _enableFacets; }
            set { _enableFacets = value; }
        }

        public override string Facets
        {
            get
            {
                return this.EnableFacets ? FACETS_ALL : null;
            }
        }
    }
}
