/*
 * Gives line-based layout data for view groupings. It answers per-line information and total line
 * counts, and recalculates the stored line data for a set of groupings under given filter
 * arguments.
 */
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

namespace Evvitor.Base.Components.ProcessJourney.Services;

public interface IViewGroupingOrderService
{
    LineInformation GetLineInformation(IViewGrouping viewGrouping, int line);
    int GetTotalNumberOfLines(IViewGrouping viewGrouping);
    void UpdateGroupingLineInformations(IEnumerable<IViewGrouping> viewGroupings, IFilterArgs filterArgs);
}
