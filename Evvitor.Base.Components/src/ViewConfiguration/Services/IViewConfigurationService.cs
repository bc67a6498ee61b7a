using System.Collections.Immutable;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

namespace Evvitor.Base.Components.ViewConfiguration.Services;

/// <summary>
/// Lays an element's data out as its view configuration says.
/// </summary>
public interface IViewConfigurationService
{
    /// <summary>
    /// One render information per related property of the configuration, in category, group and
    /// property order, holding the element's relations of that property.
    /// </summary>
    IEnumerable<IViewRenderInformation> GetRenderData(ViewElementDictionary element, IViewConfiguration viewConfiguration);

    /// <summary>
    /// One grouping per group: the first grouping factory that can aggregate the group builds it,
    /// otherwise a plain grouping.
    /// </summary>
    IImmutableList<IViewGrouping> AggregateRenderData(IEnumerable<IViewRenderInformation> renderData);
}
