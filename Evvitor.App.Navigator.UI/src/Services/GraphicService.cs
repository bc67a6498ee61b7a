using System.Collections.Immutable;

using Serilog;

using Evvitor.App.Canvas.Models.DataTransfer.Counterparts;
using Evvitor.App.Canvas.Models.Enums;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Graphic.Models.DataTransfer.Result;

namespace Evvitor.App.Navigator.UI.Services
{
    /// <summary>
    /// Provides methods to retrieve and process graphic elements and navigation items.
    /// </summary>
    public class GraphicService : IGraphicService
    {
        /// <summary>
        /// The aggregated relation identifier for former interfaces.
        /// </summary>
        private const string AGGREGATED_RELATION_ID = "formerInterfaces";

        /// <summary>
        /// The search API used to retrieve graphic elements.
        /// </summary>
        private readonly ISearchApi _searchApi;

        /// <summary>
        /// A list of content element types, combining content and graphic types.
        /// </summary>
        private readonly List<string> ContentElementTypes = Constants.GetContentTypes()
            .Union(Constants.GetGraphicTypes())
            .ToList();

        /// <summary>
        /// A set of relevant interface types.
        /// </summary>
        private readonly HashSet<string> RelevantInterfaceTypes = new()
        {
            "subProcess",
            "mainProcess",
            "scenario",
        };

        /// <summary>
        /// A set of relevant start and end event types.
        /// </summary>
        private readonly HashSet<string> RelevantStartAndEndTypes = new()
        {
            "evStart",
            "evEnd",
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicService"/> class.
        /// </summary>
        /// <param name="searchApi">The search API implementation.</param>
        public GraphicService(ISearchApi searchApi)
        {
            _searchApi = searchApi;
        }

        /// <summary>
        /// Creates a counterpart object with the specified parameters.
        /// </summary>
        /// <param name="versionId">The version identifier.</param>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="groupName">The group name.</param>
        /// <param name="type">The type of the counterpart.</param>
        /// <param name="name">The label of the counterpart.</param>
        /// <param name="location">The location of the counterpart.</param>
        /// <returns>The created counterpart object.</returns>
        private static Counterpart CreateCounterpart(
            Guid versionId,
            Guid containerId,
            string groupName,
            string type,
            string name,
            Location location)
        {
            // The id combines version and container, for example "v_c", so the same container
            // under two versions gives two distinct ids.
            return new Counterpart
            {
                Id = $"{versionId}_{containerId}",
                Group = groupName,
                Type = type,
                Label = name,
                Location = location,
            };
        }

        /// <summary>
        /// Filters aggregated relations based on the AGGREGATED_RELATION_ID constant.
        /// </summary>
        /// <param name="task">The graphic element containing aggregated relations.</param>
        /// <returns>Filtered aggregated relations.</returns>
        private static IEnumerable<AggregatedRelation> GetRelevantAggregatedRelations(GraphicElement task)
        {
            // Only relations of the "formerInterfaces" kind produce start and end links; all
            // others are ignored.
            return task.AggregatedRelations.Where(ar => ar.Relation == AGGREGATED_RELATION_ID);
        }

        /// <summary>
        /// Retrieves a list of content elements based on the specified search options.
        /// </summary>
        /// <param name="elementId">The element identifier.</param>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="companyId">The company identifier.</param>
        /// <param name="versionId">The version identifier.</param>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>A list of content elements.</returns>
        public async Task<ImmutableList<GraphicElement>> GetContentElements(
            Guid elementId,
            string tenantId,
            string companyId,
            Guid versionId,
            Guid containerId)
        {
            // An empty id would make the containing-elements filter meaningless, so the search is
            // skipped and an empty list is returned.
            if (elementId == Guid.Empty)
            {
                Log.Error("Could not load tasks because the current graphic element did not have an Id.");
                return Enumerable.Empty<GraphicElement>().ToImmutableList();
            }

            // When the container differs from the version, the filter matches on the version id;
            // when both ids are equal, it matches on the container id instead. Only one of the two
            // arguments is ever non-null.
            var searchOptions = new GraphicSearchOptions
            {
                CompanyId = companyId,
                Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
                OrderBy = Utils.Utils.GetSortByString(SortBy.DocumentTypeSortOrder),
                Size = 1000,
                Tenant = tenantId,
            }.AppendAnyContainingElementsFilter(
                 containerId != versionId ? versionId.ToString() : null,
                 containerId == versionId ? containerId.ToString() : null)
             .AppendFieldFilter("Type", ContentElementTypes);

            var response = await _searchApi.GetGraphicElement(searchOptions);

            // Both a failed status and a missing body yield an empty list, so callers cannot tell
            // an error from a diagram with no content.
            if (response is not { IsSuccessStatusCode: true, Content: not null })
            {
                return Enumerable.Empty<GraphicElement>().ToImmutableList();
            }

            // The sort key falls back to the container id only when the version id is empty.
            // Results are capped at 1000 documents by the search size above.
            return response
                .Content
                .Values
                .Select(v => v.Document)
                .OrderByVersionId(versionId != Guid.Empty ? versionId.ToString() : containerId.ToString())
                .ToImmutableList();
        }

        /// <summary>
        /// Identifies the disabled shapes from the provided content elements and graphic JSON.
        /// </summary>
        /// <param name="contentElements">The content elements to process.</param>
        /// <param name="graphicJson">The graphic JSON string representing the flow diagram.</param>
        /// <returns>A list of shape identifiers that should be disabled.</returns>
        public List<Guid> GetDisabledShapes(ImmutableList<GraphicElement> contentElements, string graphicJson)
        {
            // Every failure path returns an empty list, which the caller sees as "nothing
            // disabled".
            try
            {
                // Only content types count here, not the graphic types that ContentElementTypes
                // also includes, so a graphic-only element never keeps a shape enabled.
                List<Guid> containerIds = contentElements
                    .Where(element => Constants.GetContentTypes().Contains(element.Type))
                    .Select(element => element.ContainerId)
                    .ToList();

                // This check comes after the container ids are collected, but an empty JSON string
                // still returns before any deserialization is attempted.
                if (string.IsNullOrWhiteSpace(graphicJson))
                {
                    Log.Error("Graphic JSON is null or empty.");
                    return [];
                }

                ResultFlowDiagramRoot? dataGraphic = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultFlowDiagramRoot>(graphicJson);

                if (dataGraphic?.Elements == null)
                {
                    Log.Error("Failed to deserialize graphic JSON or Elements is null.");
                    return [];
                }

                // ToDictionary throws on a repeated container id, and Guid.Parse throws on a
                // malformed id. Either failure is caught below and yields an empty list, so no
                // shape is disabled.
                Dictionary<Guid, Guid> shapeIds = dataGraphic
                    .Elements
                    .Where(element => Constants.GetContentTypes().Contains(element.Properties.Type))
                    .ToDictionary(
                        element => Guid.Parse(element.ContainerId),
                        shape => Guid.Parse(shape.ShapeId));

                // A shape is disabled when its container id has no matching content element.
                // Example: with diagram containers A and B and content only for A, the shape for B
                // is returned.
                return shapeIds
                    .Where(pair => !containerIds.Contains(pair.Key))
                    .Select(pair => pair.Value)
                    .ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error occurred in GetDisabledShapes method.");
                return [];
            }
        }

        /// <summary>
        /// Retrieves a graphic element based on the specified search options.
        /// </summary>
        /// <param name="elementId">The element identifier.</param>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="companyId">The company identifier.</param>
        /// <returns>The retrieved graphic element.</returns>
        public async Task<GraphicElement> GetGraphicElement(
            Guid elementId,
            string tenantId,
            string companyId)
        {
            // An empty id returns a default element instead of null, so callers must check its
            // fields rather than test for null.
            if (elementId == Guid.Empty)
            {
                Log.Error("Could not load tasks because the current graphic element did not have an Id.");
                return new GraphicElement();
            }

            // The id is matched against either field because it may be a version id or a container
            // id. Size 1 keeps only the first hit.
            string filter = $"(VersionId eq '{elementId}' or ContainerId eq '{elementId}')";

            var searchOptions = new GraphicSearchOptions()
            {
                CompanyId = companyId,
                CustomFilter = filter,
                Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID,
                Size = 1,
                Tenant = tenantId,
            };

            var response = await _searchApi.GetGraphicElement(searchOptions);
            if (response is { IsSuccessStatusCode: true, Content: not null } && response.Content.Values.Count > 0)
            {
                return response.Content.Values[0].Document;
            }

            // An unsuccessful response, a missing body or no hits all produce the same default
            // element.
            return new GraphicElement();
        }

        /// <summary>
        /// Retrieves navigation items based on the provided graphic elements.
        /// </summary>
        /// <param name="tasks">The graphic elements to process.</param>
        /// <param name="groupName">The group name.</param>
        /// <param name="navigateToFullScreen">Whether to navigate to full screen mode or not.</param>
        /// <returns>The navigation items as a dictionary of counterpart objects.</returns>
        public CounterpartsDto GetNavigationItems(
            IEnumerable<GraphicElement> tasks,
            string groupName,
            bool navigateToFullScreen = false)
        {
            Dictionary<Guid, IEnumerable<Counterpart>> counterpartItems = [];

            foreach (GraphicElement task in tasks)
            {
                // Interface elements link to themselves, always as an outgoing link.
                if (RelevantInterfaceTypes.Contains(task.Type))
                {
                    List<Counterpart> counterparts = [];

                    // The location string chooses whether the link opens the full-screen graphic
                    // view or the journal view.
                    string locationString = navigateToFullScreen ? "navigation_graphic" : "navigation_journal";
                    Counterpart cp = CreateCounterpart(
                        task.VersionId,
                        task.ContainerId,
                        groupName,
                        locationString,
                        task.Name,
                        Location.Out);
                    counterparts.Add(cp);

                    // The dictionary is keyed by container id, so a later element with the same
                    // container replaces the earlier entry instead of adding to it.
                    counterpartItems[task.ContainerId] = counterparts;
                }
                else if (RelevantStartAndEndTypes.Contains(task.Type))
                {
                    List<Counterpart> counterparts = [];
                    IEnumerable<AggregatedRelation> aggregratedRelations = GetRelevantAggregatedRelations(task);
                    // Start events get incoming links and end events get outgoing links.
                    Location location = task.Type == "evStart" ? Location.In : Location.Out;

                    // Without relevant relations no entry is written, so the element is absent
                    // from the result rather than mapped to an empty list.
                    if (aggregratedRelations.Any())
                    {
                        foreach (AggregatedRelation aggregratedRelation in aggregratedRelations)
                        {
                            string locationString = navigateToFullScreen ? "navigation_graphic" : "navigation_journal";
                            Counterpart cp = CreateCounterpart(
                                aggregratedRelation.VersionId,
                                aggregratedRelation.ContainerId,
                                groupName,
                                locationString,
                                aggregratedRelation.Name,
                                location);
                            counterparts.Add(cp);
                        }

                        counterpartItems[task.ContainerId] = counterparts;
                    }
                }
            }

            return new CounterpartsDto()
            {
                Counterparts = counterpartItems,
            };
        }
    }
}
