/*
 * Collects live KPI data for the graphic elements found inside a given element and returns it to
 * the UI as camelCase JSON. LoadLiveData first tries an expiring cache keyed by user, element and
 * date range, and otherwise calls GetLiveDataInSpecificDateRange. That method searches for the
 * contained elements that have live data and maps each element's main KPI instance to its
 * provider. It then asks each provider once for all of its instance ids and copies the results
 * onto element ids. Tenant, company, user and the fallback date range come from the shared Fluxor
 * GlobalState, and LoadLiveData reports loading state and result count back through dispatched
 * actions.
 */
using System.Globalization;
using System.Text.Json;
using Blazored.LocalStorage;
using Fluxor;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Models.Search;
using Utils = Evvitor.App.Navigator.UI.Utils.Utils;

namespace Evvitor.App.Navigator.UI.Services
{
    public class LiveDataService : ILiveDataService
    {
        private readonly IDispatcher _dispatcher;
        private readonly IState<GlobalState> _globalState;
        private readonly ILiveDataApi _liveDataApi;
        /// <summary>
        /// Nullable in the constructor, but GetLiveDataInSpecificDateRange dereferences it with !,
        /// so that method needs it registered.
        /// </summary>
        private readonly ILocalStorageService? _localStorageService;
        /// <summary>
        /// Expiring cache that LoadLiveData reads before anything is fetched.
        /// </summary>
        private readonly ILocalStorageServiceForSpecificRange _localStorageServiceForSpecificRange;
        private readonly ILogger<LiveDataService> _logger;
        private readonly ISearchService _searchService;

        public LiveDataService(IState<GlobalState> globalState, IDispatcher dispatcher, ISearchService searchService,
            ILiveDataApi liveDataApi, ILocalStorageService? localStorageService,
            ILocalStorageServiceForSpecificRange localStorageServiceForSpecificRange, ILogger<LiveDataService> logger)
        {
            _globalState = globalState;
            _dispatcher = dispatcher;
            _searchService = searchService;
            _liveDataApi = liveDataApi;
            _localStorageService = localStorageService;
            _localStorageServiceForSpecificRange = localStorageServiceForSpecificRange;
            _logger = logger;
        }

        /// <summary>
        /// Dates left at default take the range stored for the current user; if nothing is stored
        /// they stay default and GetLiveDataInSpecificRangeFromProviders falls back further. Both
        /// dictionaries are filled for every search hit before a single provider request is made,
        /// so each provider gets one request covering all elements.
        /// </summary>
        public async Task<List<LiveDataDto>> GetLiveDataInSpecificDateRange(Guid elementId, DateTime startDate = default,
            DateTime endDate = default)
        {
            Dictionary<string, HashSet<string>> elementsToInstanceIds = new();
            Dictionary<string, HashSet<string>> liveDataProviderToIds = new();

            var liveDataInfo =
                await LocalStorageUtils.GetLiveDataInfoInSpecificTimeRange(_localStorageService!,
                    _globalState.Value.UserInfo.Id);

            if (startDate == default)
            {
                startDate = liveDataInfo?.StartDate ?? default;
            }

            if (endDate == default)
            {
                endDate = liveDataInfo?.EndDate ?? default;
            }

            var searchResults = await _searchService.GetGraphicElement(CreateGraphicElementSearchOptions(elementId));
            // A failed search, null content or no hits return an empty list without calling any
            // provider.
            if (!searchResults.Success || searchResults.Content == null || searchResults.Content.Values.Count == 0)
            {
                return new List<LiveDataDto>();
            }

            var elements = searchResults.Content.Values.Select(x => x.Document);

            // Awaited one element at a time; each call may run several KPI searches before it
            // finds a main KPI.
            foreach (var element in elements)
            {
                await SetLiveDataMappingsForElements(elementsToInstanceIds, liveDataProviderToIds, element,
                    element.LiveDataProviderInfos);
            }

            _logger.LogInformation("GetLiveDataInSpecificDateRange has been called for element {elementId}", elementId);
            return await GetLiveDataInSpecificRangeFromProviders(elementsToInstanceIds, liveDataProviderToIds,
                startDate, endDate);
        }

        /// <summary>
        /// Uses the same filter as GetLiveDataInSpecificDateRange, so elements without a main KPI
        /// are still counted, and the search asks for at most 100 values.
        /// </summary>
        public async Task<int> GetNumberOfElementsWithLiveData(Guid elementId)
        {
            var searchResults = await _searchService.GetGraphicElement(CreateGraphicElementSearchOptions(elementId));
            if (!searchResults.Success || searchResults.Content == null || searchResults.Content.Values.Count == 0)
            {
                return 0;
            }

            _logger.LogInformation("ElementsWithLiveData has been called for element {elementId}", elementId);
            return searchResults.Content.Values.Count;
        }

        public async Task<string> LoadLiveData(Guid elementId, LiveDataInfoForElement liveDataInfoForElement,
            IStateSelection<GlobalState, UserDto> userInfoState,
            IStateSelection<GlobalState, LiveDataInfo> liveDataInfoState)
        {
            liveDataInfoForElement.IsLoading = true;

            // Date parts are not padded: a start in month 3 on day 5 of year Y gives "Y_3_5". A
            // null date leaves its three parts empty, which gives runs of underscores.
            var key =
                $"{userInfoState.Value.Id}_{elementId}_{liveDataInfoState.Value.StartDate?.Year}_{liveDataInfoState.Value.StartDate?.Month}_{liveDataInfoState.Value.StartDate?.Day}_{liveDataInfoState.Value.EndDate?.Year}_{liveDataInfoState.Value.EndDate?.Month}_{liveDataInfoState.Value.EndDate?.Day}";

            var liveDataResult =
                await _localStorageServiceForSpecificRange.GetItemAsync<List<LiveDataDto>>(key);

            // An empty cached list counts as a miss. The fetch passes no dates, so its range comes
            // from the stored range info, not from liveDataInfoState.
            if (liveDataResult == null || liveDataResult.Count == 0)
            {
                liveDataResult = await GetLiveDataInSpecificDateRange(elementId);
            }

            var jsonSerializerSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.None,
                ContractResolver = new DefaultContractResolver
                {
                    NamingStrategy = new CamelCaseNamingStrategy()
                }
            };

            // No data is returned as an empty string rather than as a JSON array.
            var serializedData = liveDataResult.Count > 0
                ? JsonConvert.SerializeObject(liveDataResult, jsonSerializerSettings)
                : string.Empty;

            // Each action copies the current liveDataInfoState value with only one property
            // changed.
            _dispatcher.Dispatch(new LoadLiveDataAction(liveDataInfoState.Value with { IsLiveDataLoading = false }));
            liveDataInfoForElement.IsAvailable = liveDataResult.Count > 0;
            _dispatcher.Dispatch(new SetLiveDataCountAction(liveDataInfoState.Value with
                { LiveDataCount = liveDataResult.Count }));
            // A null state date becomes DateTime.MinValue on the element info.
            liveDataInfoForElement.EndDate = liveDataInfoState.Value.EndDate.GetValueOrDefault();
            liveDataInfoForElement.StartDate = liveDataInfoState.Value.StartDate.GetValueOrDefault();
            liveDataInfoForElement.LoadedAfterElementChanged = true;
            liveDataInfoForElement.IsLoading = false;

            return serializedData;
        }

        private EvvitorSearchOptions CreateGraphicElementSearchOptions(Guid elementId)
        {
            // Hits must have live data info, contain the given element by version id and be one of
            // five task or process types. The GUID goes into the filter in uppercase hyphenated
            // form.
            return new EvvitorSearchOptions
            {
                CompanyId = _globalState.Value.CurrentCompany?.Id,
                Filter =
                    "LiveDataInfoExists eq true and (ContainingElements/any(element: element/VersionId eq '" +
                    elementId.ToString().ToUpper() +
                    "')) and (Type eq 'task' or Type eq 'globalTask' or Type eq 'processInterfacePlaceholder' or Type eq 'subProcess' or Type eq 'mainProcess')",
                Lcid = CultureInfo.CurrentCulture.LCID,
                Size = 100,
                Tenant = _globalState.Value.TenantId
            };
        }

        /// <summary>
        /// For every element, the first returned DTO whose Id is one of that element's instance ids
        /// is picked. Example: provider P holds {a, b}, E1 maps to {a} and E2 to {b}; a response
        /// with DTOs a and b yields clones with Ids E1 and E2. Elements whose ids belong to another
        /// provider find nothing in this response and are skipped. A response without a success
        /// status adds nothing for that provider, and no error is raised.
        /// </summary>
        private async Task<List<LiveDataDto>> GetLiveDataInSpecificRangeFromProviders(
            Dictionary<string, HashSet<string>> elementToInstanceIds,
            Dictionary<string, HashSet<string>> liveDataProviderToIds,
            DateTime startDate, DateTime endDate)
        {
            List<LiveDataDto> allKpis = new();

            foreach (var liveDataProviderId in liveDataProviderToIds.Keys)
            {
                List<LiveDataDto> liveDataProviderKpis = new();
                // Range fallback order is the explicit argument, then the GlobalState range, then
                // the last day ending now.
                var currentLiveDataInfo = startDate != default ? startDate : _globalState.Value.LiveDataInfo.StartDate;

                var liveDataInfoTo = endDate != default ? endDate : _globalState.Value.LiveDataInfo.EndDate;
                var liveDataInfoFrom = currentLiveDataInfo ?? DateTime.Now.AddDays(-1);
                // Local times are converted to UTC, e.g. 14:30 at UTC+2 becomes "…T12:30:00Z"; the
                // state's range is UTC already and stays as it is.
                var from = liveDataInfoFrom.ToUniversalTime()
                    .ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                var to = (liveDataInfoTo ?? DateTime.Now).ToUniversalTime()
                    .ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

                var body = new LiveDataRequestBody
                {
                    KpiInstanceIds = liveDataProviderToIds[liveDataProviderId].ToList(),
                    StartDate = from,
                    EndDate = to,
                    Lcid = CultureInfo.CurrentCulture.LCID
                };

                var result = await _liveDataApi.GetKPIInfo(liveDataProviderId, body, _globalState.Value.TenantId);

                if (result.IsSuccessStatusCode)
                {
                    var liveDataDtos = result.Content;

                    foreach (var (elementId, instanceIds) in elementToInstanceIds)
                    {
                        var kpiLiveData = liveDataDtos.Find(x => instanceIds.Contains(x.Id));
                        if (kpiLiveData != null)
                        {
                            // deep copy because for each element in elementsInProcess we need a new liveDataInfo object
                            var newKpiLiveData = kpiLiveData.Clone();
                            if (newKpiLiveData != null)
                            {
                                newKpiLiveData.Id = elementId ?? kpiLiveData.Id;
                                liveDataProviderKpis.Add(newKpiLiveData);

                                // Child ids are rewritten on the clone, not on the provider's
                                // original object; each is mapped to the element owning that
                                // instance id, else to the current element.
                                foreach (var childKpi in newKpiLiveData.ChildKpis!)
                                {
                                    // When no element owns the child id, FirstOrDefault returns a
                                    // default pair whose Key is null, and that null is what
                                    // selects the fallback.
                                    var correspondingElementId = elementToInstanceIds.FirstOrDefault(pair =>
                                        pair.Value.Contains(childKpi.Id)).Key;
                                    childKpi.Id = correspondingElementId ?? elementId ?? childKpi.Id;
                                }
                            }
                        }
                    }

                    allKpis.AddRange(liveDataProviderKpis);
                }
            }

            return allKpis;
        }
        
        /// <summary>
        /// A KPI counts as main when the current viewer version found by container or version id,
        /// in the given LCID, has no "kPI" entry in its RootPath, meaning it is not nested under
        /// another KPI. An unsuccessful search, an empty result or any exception gives false, so
        /// the caller moves on to the next provider info.
        /// </summary>
        private async Task<bool> IsMainKPI(string tenantId, string companyId, Guid kpiId, int lcid)
        {
            try
            {
                var searchOptions = new EvvitorSearchOptions
                {
                    CompanyId = companyId,
                    Filter =
                        $"(ContainerId eq '{kpiId}' or VersionId eq '{kpiId}') and Lcid eq {lcid} and IsCurrentVersion eq true and IsViewer eq true",
                    Lcid = lcid,
                    Tenant = tenantId
                };

                var kpiElements = await _searchService.GetKpiElement(searchOptions);
                if (!kpiElements.Success || kpiElements.Content?.Values.Count == 0)
                {
                    return false;
                }

                KpiElement? element = kpiElements.Content!.Values[0]?.Document;
                return element != null && !element.RootPath.Exists(x => x.Type == "kPI");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error determining if {kpiId} is a main KPI. Technical error message: {exception}",
                    kpiId, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Only the first provider info whose KPI is main is used; entries are checked in order and
        /// the loop stops at the first hit. That one instance id is added under its provider id and
        /// under the element's id, and the HashSets drop repeats when several elements share it. An
        /// element with no main KPI adds nothing.
        /// </summary>
        private async Task SetLiveDataMappingsForElements(Dictionary<string, HashSet<string>> elementToInstanceIds,
            Dictionary<string, HashSet<string>> liveDataProviderToIds,
            IIsIdentifiable element,
            string liveDataProviderInfos)
        {
            var liveDataProviders = JsonConvert.DeserializeObject<LiveDataProviderInfos>(liveDataProviderInfos);
            LiveDataProviderInfo? liveDataProviderInfoOfMainKpi = null;

            foreach (var info in liveDataProviders!.Values)
            {
                // new Guid throws on a KpiContainerId that is not a GUID. This happens outside
                // IsMainKPI's try block, so the exception reaches GetLiveDataInSpecificDateRange.
                if (await IsMainKPI(_globalState.Value.TenantId, _globalState.Value.CurrentCompany.Id,
                        new Guid(info.KpiContainerId), CultureInfo.CurrentCulture.LCID))
                {
                    liveDataProviderInfoOfMainKpi = info;
                    break;
                }
            }

            if (liveDataProviderInfoOfMainKpi == null)
            {
                return;
            }

            if (liveDataProviderToIds.TryGetValue(liveDataProviderInfoOfMainKpi.LiveDataProviderId, out var instanceIds))
            {
                instanceIds.Add(liveDataProviderInfoOfMainKpi.InstanceId);
            }
            else
            {
                liveDataProviderToIds[liveDataProviderInfoOfMainKpi.LiveDataProviderId] =
                    new HashSet<string> { liveDataProviderInfoOfMainKpi.InstanceId };
            }

            // The element is keyed by ContainerId, not by the VersionId it was searched with, and
            // this string becomes the Id of the returned DTOs.
            var elementId = element.ContainerId.ToString();

            if (elementToInstanceIds.TryGetValue(elementId, out var elementIds))
            {
                elementIds.Add(liveDataProviderInfoOfMainKpi.InstanceId);
            }
            else
            {
                elementToInstanceIds[elementId] = new HashSet<string> { liveDataProviderInfoOfMainKpi.InstanceId };
            }
        }
    }
}
