/*
 * Carries one facet's display data: name, description, optional count, selection flag and its
 * linked consolidated types.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.Models;

public class AggregatedFacetInfo
{
    public List<ConsolidatedType> ConsolidatedTypes { get; set; }

    public long? Count { get; set; }

    public string Description { get; set; }
    public string FacetId { get; init; }

    public bool IsSelected { get; set; }

    public string Name { get; set; }
}
