/*
 * Journey relation that carries all links and derives the viewer links from them for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

public record ProcessJourneyRelation : RelationBase
{
  public IEnumerable<Link> AggregatedLinks { get; init; } = Enumerable.Empty<Link>();

  /// <summary>
  /// Recomputed on each access and left out of JSON; keeps non-aggregated links whose Property
  /// equals "viewerLinks" ignoring case, with a null Property excluded, sorted by title then URL.
  /// </summary>
  [JsonIgnore]
  public IOrderedEnumerable<Link> ViewerLinks => (from x in this.AggregatedLinks
                                                  where !x.IsAggregated && (x.Property?.Equals("viewerLinks", StringComparison.InvariantCultureIgnoreCase) ?? false)
                                                  orderby x.Title, x.Url
                                                  select x);
}
