/*
 * Flat, mutable holder pairing key and display-name strings for area, consolidated type, facet,
 * stereotype and type, tagged with an integer Lcid.
 */
namespace Evvitor.App.Navigator.Models.Search;

public class ConsolidatedTypeFacet
{
    public string AreaKey { get; set; }

    public string AreaName { get; set; }

    public string ConsolidatedTypeKey { get; set; }
    public string ConsolidatedTypeName { get; set; }
    public string FacetKey { get; set; }
    public string FacetName { get; set; }
    public int Lcid { get; set; }

    public string StereoTypeKey { get; set; }

    public string StereotypeName { get; set; }

    public string TypeKey { get; set; }

    public string TypeName { get; set; }
}
