/*
 * Loads detail modal data: the full element by id, the release history of a container, sibling
 * graphic elements within a company and tenant, and the view configuration for an element type.
 */
using System.Collections.Immutable;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

namespace Evvitor.App.Navigator.UI.Services;

public interface IDetailsService
{
    /// <summary>
    /// The result is nullable, so callers must handle the case where no element is returned.
    /// </summary>
    Task<IFullDetailElement?> GetDetailElement(Guid elementId);
    Task<IImmutableList<ReleaseHistoryElement>> GetReleaseHistoryElements(Guid containerId);
    Task<ICollection<GraphicsDetailElement>> GetSiblingDetailElements(Guid containerId, string companyId, string tenantId);
    Task<IViewConfiguration> GetViewConfiguration(string elementType);
}
