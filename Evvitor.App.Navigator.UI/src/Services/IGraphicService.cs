/*
 * Graphic data for the navigator. It loads a graphic element and its content elements, builds
 * navigation items from task elements, and computes disabled shape ids from content elements and
 * graphic JSON.
 */
using System.Collections.Immutable;
using Evvitor.App.Canvas.Models.DataTransfer.Counterparts;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

namespace Evvitor.App.Navigator.UI.Services;

public interface IGraphicService
{
    Task<GraphicElement?> GetGraphicElement(Guid elementId, string tenantId, string companyId);
    CounterpartsDto GetNavigationItems(IEnumerable<GraphicElement>? tasks, string groupName, bool navigateToFullScreen = false);

    Task<ImmutableList<GraphicElement>> GetContentElements(Guid elementId, string tenantId, string companyId,
        Guid versionId, Guid containerId);

    /// <summary>
    /// Takes the same ImmutableList&lt;GraphicElement&gt; type that GetContentElements returns, so
    /// that result can be passed straight in.
    /// </summary>
    List<Guid> GetDisabledShapes(ImmutableList<GraphicElement> contentElements, string graphicJson);
}
