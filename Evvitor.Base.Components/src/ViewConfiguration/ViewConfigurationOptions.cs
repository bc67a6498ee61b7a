using Evvitor.Base.Components.ViewConfiguration.Models.Groups;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

namespace Evvitor.Base.Components.ViewConfiguration;

/// <summary>
/// Settings of the view configuration components: the grouping factories asked, in order, for
/// each group.
/// </summary>
public class ViewConfigurationOptions
{
    internal List<IDataGroupingFactory<IViewGrouping>> GroupingFactories { get; } = [];

    public ViewConfigurationOptions AddGroupingFactories(params IDataGroupingFactory<IViewGrouping>[] factories)
    {
        GroupingFactories.AddRange(factories);
        return this;
    }
}
