using Refit;

using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Services
{
    /// <summary>
    /// Defines methods for search operations against a backend service.
    /// </summary>
    public partial interface ISearchApi
    {
        /// <summary>
        /// Gets the evaluation widget search results based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for evaluation widget search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with evaluation widget search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<EvaluationWidgetElementDto>>> GetEvaluationWidgetSearchResultAsync(
            EvvitorSearchOptionsBase searchOptions)
        {
            // Default interface methods are not generated as requests by Refit. They run locally,
            // narrowing the selected fields to the element type and then delegating to the generic
            // search call.
            return await GetSearchResultAsync<EvaluationWidgetElementDto>(searchOptions.WithSelectFrom<EvaluationWidgetElementDto>());
        }

        /// <summary>
        /// Gets the graphic element search results based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for graphic element search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with graphic element search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<GraphicElement>>> GetGraphicElement(
            GraphicSearchOptions searchOptions)
        {
            // The options are restricted to the GraphicElement fields before the shared search
            // endpoint is called, so only those fields come back.
            return await GetSearchResultAsync<GraphicElement>(searchOptions.WithSelectFrom<GraphicElement>());
        }

        /// <summary>
        /// Gets the journal element search results based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for journal element search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with journal element search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<JournalElement>>> GetJournalElement(
            EvvitorSearchOptionsBase searchOptions)
        {
            // This works the same way for journal elements: the selected fields follow
            // JournalElement, and the request goes to the shared search endpoint.
            return await GetSearchResultAsync<JournalElement>(searchOptions.WithSelectFrom<JournalElement>());
        }

        /// <summary>
        /// Gets the overview widget search results based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for overview widget search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with overview widget search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<OverviewWidgetElementDto>>> GetOverviewWidgetSearchResultAsync(
            EvvitorSearchOptionsBase searchOptions)
        {
            // Overview widget results use the same endpoint as the others; only the selected
            // fields and the deserialized type differ.
            return await GetSearchResultAsync<OverviewWidgetElementDto>(searchOptions.WithSelectFrom<OverviewWidgetElementDto>());
        }

        /// <summary>
        /// Gets the process journey content elements based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for process journey content elements search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with process journey content elements search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<ProcessJourneyContentElement>>> GetProcessJourneyContentElements(
            EvvitorSearchOptionsBase searchOptions)
        {
            // Content elements for the process journey are fetched through the generic search,
            // with the fields taken from ProcessJourneyContentElement.
            return await GetSearchResultAsync<ProcessJourneyContentElement>(searchOptions.WithSelectFrom<ProcessJourneyContentElement>());
        }

        /// <summary>
        /// Gets the process journey parent elements based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for process journey parent elements search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with process journey parent elements search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<ProcessJourneyParentElement>>> GetProcessJourneyParentElement(
            EvvitorSearchOptionsBase searchOptions)
        {
            // Parent elements are fetched through the generic search, with the fields taken from
            // ProcessJourneyParentElement.
            return await GetSearchResultAsync<ProcessJourneyParentElement>(searchOptions.WithSelectFrom<ProcessJourneyParentElement>());
        }

        /// <summary>
        /// Gets the process journey relations based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for process journey relations search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with process journey relations search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<ProcessJourneyRelation>>> GetProcessJourneyRelations(
            EvvitorSearchOptionsBase searchOptions)
        {
            // Relations are fetched through the generic search, with the fields taken from
            // ProcessJourneyRelation.
            return await GetSearchResultAsync<ProcessJourneyRelation>(searchOptions.WithSelectFrom<ProcessJourneyRelation>());
        }

        /// <summary>
        /// Gets the process journey tasks based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for process journey tasks search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with process journey tasks search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<ProcessJourneyTask>>> GetProcessJourneyTasks(
            EvvitorSearchOptionsBase searchOptions)
        {
            // Tasks are fetched through the generic search, with the fields taken from
            // ProcessJourneyTask.
            return await GetSearchResultAsync<ProcessJourneyTask>(searchOptions.WithSelectFrom<ProcessJourneyTask>());
        }

        /// <summary>
        /// Gets the search results based on the specified search options using the <see cref="ElementResult"/> type.
        /// </summary>
        /// <param name="searchOptions">Options for search operation.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<ElementResult>>> GetSearchResultAsync(
            EvvitorSearchOptionsBase searchOptions)
        {
            // This non-generic overload shares its name with the Refit method. It is resolved by
            // type arguments, and here it explicitly calls the generic form with ElementResult.
            return await GetSearchResultAsync<ElementResult>(
                searchOptions.WithSelectFrom<ElementResult>());
        }

        /// <summary>
        /// Gets the users search results based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for users search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with users search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<UserElement>>> GetUsersSearchResultAsync(
            EvvitorUsersSearchOptions searchOptions)
        {
            // User searches use their own options type but still go through the shared search
            // endpoint, with the fields taken from UserElement.
            return await GetSearchResultAsync<UserElement>(searchOptions.WithSelectFrom<UserElement>());
        }

        /// <summary>
        /// Gets the version history search results based on the specified search options.
        /// </summary>
        /// <param name="searchOptions">Options for version history search.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the API response with version history search results.</returns>
        async Task<IApiResponse<EvvitorSearchResults<VersionHistoryItem>>> GetVersionHistorySearchResultAsync(
            EvvitorSearchOptionsBase searchOptions)
        {
            // Version history items come from the same search endpoint, with the fields taken from
            // VersionHistoryItem.
            return await GetSearchResultAsync<VersionHistoryItem>(searchOptions.WithSelectFrom<VersionHistoryItem>());
        }
    }
}
