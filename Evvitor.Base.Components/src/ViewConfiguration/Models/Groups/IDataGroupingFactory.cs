using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

namespace Evvitor.Base.Components.ViewConfiguration.Models.Groups;

/// <summary>
/// Builds a special grouping (e.g. tasks, roles) for the groups whose data it recognises.
/// </summary>
public interface IDataGroupingFactory<out T> where T : IViewGrouping
{
    bool CanAggregate(IGroup group, IEnumerable<IViewRenderInformation> renderInformation);
    T Aggregate(IGroup group, IEnumerable<IViewRenderInformation> renderInformation);
}

/// <summary>
/// A grouping of task elements.
/// </summary>
public interface ITaskGrouping : IViewGrouping
{
}

/// <summary>
/// A grouping of role elements.
/// </summary>
public interface IRoleGrouping : IViewGrouping
{
}
