/*
 * Fluxor feature state holding an immutable cache of graphic elements keyed by Guid, initialised
 * to an empty dictionary rather than null.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Store;

[FeatureState(Name = "GraphicState")]
public record GraphicState
{
    public ImmutableDictionary<Guid, GraphicElement> CachedElements { get; init; } = ImmutableDictionary<Guid, GraphicElement>.Empty; 
}
