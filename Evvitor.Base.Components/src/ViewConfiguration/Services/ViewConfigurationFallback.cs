using Evvitor.Abstractions.Models.Views;
using Evvitor.Abstractions.Skills.ViewManager;
using Evvitor.Service.Search.Client;

namespace Evvitor.Base.Components.ViewConfiguration.Services;

/// <summary>
/// An <see cref="IViewManager"/> for when an element type has no custom view: it asks the search
/// service for the standard (non-custom) view, whatever is preferred; null when there is none.
/// </summary>
internal class ViewConfigurationFallback(ISearchClient searchClient) : IViewManager
{
    public async ValueTask<IViewConfigurationWithAccessMethods> GetView(string companyId, Guid storageId, ViewKey viewKey, string type, int lcid, bool preferCustomView)
    {
        var result = await searchClient.GetViewConfiguration(companyId, storageId.ToString(), viewKey, type, lcid, false);
        return result is { Success: true } ? result.Content : null;
    }
}
