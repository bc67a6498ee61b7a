/*
 * Fluxor effects for the subscription feature. OnGetFacetsAction asks the search API for
 * consolidated types, limited to the filter element types from global configuration. It dispatches
 * the de-duplicated, sorted list for SubscriptionReducers to store, and otherwise logs or ignores
 * failures without dispatching. OnSetSelectedSubscriptionGroupIdAction handles the same action the
 * reducer stores and rewrites the browser URL so that its last segment is the selected group id.
 */
using System;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.Extensions.Logging;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.SearchResultFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Microsoft.AspNetCore.Components;
using System.Linq;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;

public class SubscriptionEffects
{
    private readonly IState<GlobalState> _globalState;
    private readonly ILogger<SubscriptionEffects> _logger;
    private readonly NavigationManager _navigationManager;
    private readonly ISearchApi _searchApi;

    public SubscriptionEffects(ISearchApi searchApi, IState<GlobalState> globalState, ILogger<SubscriptionEffects> logger, NavigationManager navigationManager)
    {
        ArgumentNullException.ThrowIfNull(searchApi);
        ArgumentNullException.ThrowIfNull(globalState);
        ArgumentNullException.ThrowIfNull(logger);

        _searchApi = searchApi;
        _globalState = globalState;
        _logger = logger;
        _navigationManager = navigationManager;
    }

    [EffectMethod]
    public async Task OnGetFacetsAction(GetFacetsAction action, IDispatcher dispatcher)
    {
        try
        {
            // If Configuration or Subscriptions is still null, this access throws and the catch
            // below logs it, so GlobalState should be loaded before GetFacetsAction is dispatched.
            var filterTypes = _globalState.Value.Configuration.Subscriptions.FilterElementTypes;
            
            var searchOptions = new ConsolidatedTypesSearchOptions(action.CompanyId, action.StorageId, action.LCID);
            searchOptions = searchOptions.AppendFieldFilter("Type", filterTypes);

            var response = await _searchApi.GetConsolidatedTypesSearchResultAsync(searchOptions);

            // A non-success status or empty body ends the effect without dispatching, so the
            // previously stored filter types stay in place.
            if (!response.IsSuccessStatusCode || response.Content is null)
            {
                return;
            }

            // Types from every aggregated facet are flattened, duplicates by TypeKey collapse to
            // the first one seen, and the rest are ordered by TypeName; the reducer orders them
            // again by Name.
            var types = response.Content.Facets.ConsolidatedTypeFacet.ToAggregatedFacetInfos()
                .SelectMany(x => x.ConsolidatedTypes)
                .DistinctBy(x => x.TypeKey)
                .OrderBy(x => x.TypeName);

            dispatcher.Dispatch(new SetDynamicGroupFilterTypesAction(types));
        }
        catch (Exception e)
        {
            _logger.LogError(e, $"Exception during {nameof(GetFacetsAction)}");
        }
    }

    [EffectMethod]
    public Task OnSetSelectedSubscriptionGroupIdAction(SetSelectedSubscriptionGroupIdAction action,
        IDispatcher dispatcher)
    {
        // Example: for a URI ending in /c/s/subscriptions/old?x=1 and id new, the result ends in
        // /c/s/subscriptions/new; everything after the last "subscriptions", including any query
        // string, is dropped.
        var currentUrl = _navigationManager.Uri;
        // Find the position of the last occurrence of "subscriptions"
        var lastIndex = currentUrl.LastIndexOf("subscriptions");
        
        // If "subscriptions" is not found, leave the URL unchanged
        if (lastIndex == -1) return Task.CompletedTask;
        
        // Extract URL up to and including "subscriptions" and add the new ID
        var url = currentUrl.Substring(0, lastIndex + "subscriptions".Length) + "/" + action.SubscriptionGroupId;
        
        // replace: true swaps the current history entry instead of adding one, and forceLoad false
        // keeps the navigation inside the running app.
        _navigationManager.NavigateTo(url, false, replace: true);
        return Task.CompletedTask;
    }
}
