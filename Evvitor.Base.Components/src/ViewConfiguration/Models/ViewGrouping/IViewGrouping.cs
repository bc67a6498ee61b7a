using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;

namespace Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

/// <summary>
/// The render information of one view configuration group, shown as one collapsible row.
/// </summary>
public interface IViewGrouping : IEnumerable<IViewRenderInformation>
{
    IGroup Group { get; }
    string DisplayName { get; }
    bool IsOpen { get; set; }
}
