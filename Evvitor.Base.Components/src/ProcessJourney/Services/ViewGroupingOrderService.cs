/*
 * Turns the related elements of each view grouping into a numbered list of lines and answers
 * lookups against those lists. UpdateGroupingLineInformations rebuilds the shared per-group table.
 * Until it has run, GetLineInformation returns null and GetTotalNumberOfLines returns 0.
 */
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.Groups;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Services;
internal class ViewGroupingOrderService : IViewGroupingOrderService
{
    /// <summary>
    /// Keyed by group. Each list holds one entry per distinct (property, related element id) pair,
    /// in first-seen order.
    /// </summary>
    private Dictionary<IGroup, List<LineInformation>> LineInformation { get; set; } = [];

    public LineInformation? GetLineInformation(IViewGrouping viewGrouping, int line) {
        if (!LineInformation.TryGetValue(viewGrouping.Group, out List<LineInformation>? lineInformations))
            return null;

        // A line index at or past the end gives null rather than throwing.
        if (lineInformations.Count <= line)
            return null;

        return lineInformations[line];
    }

    public int GetTotalNumberOfLines(IViewGrouping viewGrouping) {
        if (!LineInformation.TryGetValue(viewGrouping.Group, out List<LineInformation>? lineInformations))
            return 0;

        return lineInformations.Count;
    }

    public void UpdateGroupingLineInformations(IEnumerable<IViewGrouping> viewGroupings, IFilterArgs filterArgs) {
        // Collected as group, then property, then the distinct element ids, before the old table
        // is touched.
        Dictionary<IGroup, Dictionary<IProperty, List<Guid>>> originConnectionIds = [];

        foreach (IViewGrouping hierarchy in viewGroupings) {
            foreach (IViewRenderInformation information in hierarchy) {
                if (information.DataProvider is not RelatedDataProvider dataProvider)
                    continue;

                foreach (RelatedElementRef relatedElement in dataProvider.GetValue(filterArgs)) {
                    Guid guid = relatedElement.GetElementId();

                    // Related entries whose id resolves to an empty Guid never produce a line.
                    if (Guid.Empty == guid)
                        continue;

                    if (!originConnectionIds.ContainsKey(hierarchy.Group))
                        originConnectionIds[hierarchy.Group] = [];

                    if (!originConnectionIds[hierarchy.Group].ContainsKey(information.Property))
                        originConnectionIds[hierarchy.Group][information.Property] = [];

                    // An id is removed as a duplicate only within one property. The same id
                    // reached through two properties gives two lines.
                    if (!originConnectionIds[hierarchy.Group][information.Property].Contains(guid))
                        originConnectionIds[hierarchy.Group][information.Property].Add(guid);
                }
            }
        }

        // The table is cleared only after collection, and only groups with at least one id get a
        // new entry.
        LineInformation.Clear();

        foreach (KeyValuePair<IGroup, Dictionary<IProperty, List<Guid>>> pair in originConnectionIds) {
            // Flattens properties in insertion order. Example: property A with ids [x, y] and B
            // with [x] gives lines (x,A), (y,A), (x,B), for a total of 3.
            List<LineInformation> lines = [.. pair.Value.SelectMany(x => x.Value.Select(y => new LineInformation(y, x.Key)))];

            LineInformation[pair.Key] = lines;
        }
    }
}
