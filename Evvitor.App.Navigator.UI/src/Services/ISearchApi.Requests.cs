/*
 * Refit client contract for the search service. Autocomplete, element search, consolidated-type
 * search and suggestions are POSTs that send their options object as the body. The editor graphic
 * is a GET keyed by company, tenant and search document key.
 */
#nullable disable
using Microsoft.Extensions.Logging;

using Refit;
using Evvitor.App.Canvas.Models;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.Service.Graphic.Models;

using System.Net.Http.Json;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Pages;

namespace Evvitor.App.Navigator.UI.Services;

public partial interface ISearchApi
{
    [Post(Urls.Search + "/Autocomplete")]
    Task<IApiResponse<EvvitorAutocompleteResults>> GetAutocompleteResultAsync([Body] EvvitorAutocompleteOptions autocompleteOptions);

    /// <summary>
    /// The caller chooses TElement, and it only decides how the results in the response are
    /// deserialized; it is never sent to the server.
    /// </summary>
    [Post(Urls.Search + "/Elements")]
    Task<IApiResponse<EvvitorSearchResults<TElement>>> GetSearchResultAsync<TElement>([Body] EvvitorSearchOptionsBase searchOptions);

    [Post(Urls.Search + "/Consolidated")]
    Task<IApiResponse<EvvitorSearchResults<ElementResult>>> GetConsolidatedTypesSearchResultAsync([Body] EvvitorConsolidatedTypesSearchOptions searchOptions);
    
    [Post(Urls.Search + "/Suggestions")]
    Task<IApiResponse<EvvitorSuggestResults<ElementResult>>> GetSuggestions([Body] EvvitorSuggestOptions searchOptions);

    [Get(Urls.Search + "/EditorGraphic")]
    Task<IApiResponse<string>> GetEditorGraphicAsync([Query] string companyId, [Query] string tenantId, [Query] string searchDocumentKey);
}
