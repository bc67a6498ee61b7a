/*
 * Pairs a facet identifier with its display name.
 */
namespace Evvitor.App.Navigator.Models
{
    public class Facet
    {
        public string? FacetId { get; set; }
        public string? FacetName { get; set; }
    }
}
