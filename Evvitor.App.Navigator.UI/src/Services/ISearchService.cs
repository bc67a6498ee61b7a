/*
 * Search queries for graphic and KPI elements. Each query takes search options and returns a
 * Result that wraps typed search results.
 */
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Services;

public interface ISearchService
{
    Task<Result<EvvitorSearchResults<GraphicElement>>> GetGraphicElement(EvvitorSearchOptions options);
    Task<Result<EvvitorSearchResults<KpiElement>>> GetKpiElement(EvvitorSearchOptions options);
}
