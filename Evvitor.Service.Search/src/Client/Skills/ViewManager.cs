/*
 * Fetches a view configuration for a company, storage, view key, type, culture identifier and
 * viewer flag from the search client, and returns its content only when the call succeeds.
 */
using Evvitor.Abstractions.Models.Views;
using Evvitor.Abstractions.Skills.ViewManager;

namespace Evvitor.Service.Search.Client.Skills;

public class ViewManager : IViewManager
{
    private readonly ISearchClient _searchClient;

    public ViewManager(ISearchClient searchClient)
    {
        _searchClient = searchClient ?? throw new ArgumentNullException(nameof(searchClient));
    }

    public async ValueTask<IViewConfigurationWithAccessMethods> GetView(
        string companyId, 
        Guid storageId, 
        ViewKey viewKey, 
        string type, 
        int lcid, 
        bool isViewer)
    {
        // The storage Guid goes to the client as a string, and the other arguments pass through
        // unchanged.
        var response = await _searchClient.GetViewConfiguration(companyId, storageId.ToString(), viewKey, type, lcid, isViewer);

        // Null, failed or empty responses all collapse to null, so callers cannot tell them apart.
        if (response == null || !(response.Success) || response.Content == null)
        {
            return null;
        }

        return response.Content;
    }
}
