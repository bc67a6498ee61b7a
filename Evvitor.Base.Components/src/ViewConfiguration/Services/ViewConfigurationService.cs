/*
 * Builds render entries from a view configuration and groups them for display. GetRenderData walks
 * each category's groups, keeps the related properties ordered by Order, and gives each property
 * the element's relations whose Relation equals its name, ignoring case. AggregateRenderData
 * groups those entries by their group and lets the first grouping factory that accepts a group
 * build it, falling back to a default grouping.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Options;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

namespace Evvitor.Base.Components.ViewConfiguration.Services;

/// <summary>
/// <see cref="IViewConfigurationService"/> with the grouping factories of <see cref="ViewConfigurationOptions"/>.
/// </summary>
internal class ViewConfigurationService(IOptions<ViewConfigurationOptions> options) : IViewConfigurationService
{
    public IEnumerable<IViewRenderInformation> GetRenderData(ViewElementDictionary element, IViewConfiguration viewConfiguration)
    {
        // A null element, configuration or category list yields no entries; null groups or
        // properties count as empty below.
        if (element == null || viewConfiguration?.Categories == null)
        {
            return [];
        }

        var relations = element.AggregatedRelations.ToList();
        return viewConfiguration.Categories
            .SelectMany(category => category.Groups ?? [])
            .SelectMany(group => (group.Properties ?? []).Where(p => p.IsRelated).OrderBy(p => p.Order)
                .Select(property => (IViewRenderInformation)new ViewRenderInformation(group, property,
                    new RelatedDataProvider(relations.Where(r => string.Equals(r.Relation, property.Name, StringComparison.OrdinalIgnoreCase))))))
            .ToList();
    }

    public IImmutableList<IViewGrouping> AggregateRenderData(IEnumerable<IViewRenderInformation> renderData)
    {
        return renderData
            .GroupBy(x => x.Group)
            .Select(g =>
            {
                var information = g.ToList();
                // Factories are asked in the order they were added, and the first that accepts the
                // group wins.
                var factory = options.Value.GroupingFactories.FirstOrDefault(f => f.CanAggregate(g.Key, information));
                return factory != null ? factory.Aggregate(g.Key, information) : new DefaultViewGrouping(g.Key, information);
            })
            .ToImmutableList();
    }
}
