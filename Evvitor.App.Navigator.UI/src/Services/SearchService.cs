/*
 * Runs typed searches for graphic elements and KPI elements through the search client. Each method
 * narrows the options with WithSelectFrom for its element type and returns the client's result
 * unchanged. SearchResult is a separate plain holder for a list of elements and a total count.
 */
using Refit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Services
{
    public class SearchService(ISearchClient searchClient) : ISearchService
    {
        private readonly ISearchClient _searchClient = searchClient;

        public async Task<Result<EvvitorSearchResults<GraphicElement>>> GetGraphicElement(EvvitorSearchOptions options)
        {
            // WithSelectFrom ties the selected fields to GraphicElement before the call; the
            // client result is returned without checks or mapping.
            var apiResult = await _searchClient.GetSearchResultAsync<GraphicElement>(
            options.WithSelectFrom<GraphicElement>());
            return apiResult;
        }

        public async Task<Result<EvvitorSearchResults<KpiElement>>> GetKpiElement(EvvitorSearchOptions options)
        {
            var apiResult = await _searchClient.GetSearchResultAsync<KpiElement>(
            options.WithSelectFrom<KpiElement>());
            return apiResult;
        }
    }

    /// <summary>
    /// Both members are nullable, so a missing list or count stays null instead of becoming empty
    /// or zero.
    /// </summary>
    public class SearchResult
    {
        public List<Element>? Items { get; set; }
        public int? TotalCount { get; set; }
    }

}
