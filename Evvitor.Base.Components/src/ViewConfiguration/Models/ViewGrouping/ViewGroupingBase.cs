using System.Collections;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;

namespace Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

/// <summary>
/// A grouping of a group's render information, with the element type its data is of (the
/// aggregated type).
/// </summary>
public abstract class ViewGroupingBase(IGroup group, string aggregatedTypeKey, string aggregatedTypeName, IEnumerable<IViewRenderInformation> renderInformation) : IViewGrouping
{
    private readonly List<IViewRenderInformation> _renderInformation = renderInformation?.ToList() ?? [];

    public IGroup Group { get; } = group;
    public string AggregatedTypeKey { get; } = aggregatedTypeKey;
    public string AggregatedTypeName { get; } = aggregatedTypeName;
    public string DisplayName => Group.DisplayName;
    public bool IsOpen { get; set; }

    public IEnumerator<IViewRenderInformation> GetEnumerator() => _renderInformation.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// The grouping of a group that no grouping factory takes.
/// </summary>
internal class DefaultViewGrouping(IGroup group, IEnumerable<IViewRenderInformation> renderInformation)
    : ViewGroupingBase(group, null, null, renderInformation);
