/*
 * Runs LiveDataService.LoadLiveData against a search client stub and a Refit live data client over
 * a stub. The company and tenant are dispatched into the Fluxor store first. The search stub
 * records every filter. Queries containing "IsViewer eq true" get a root path that holds a KPI
 * only for SubKpi; all other queries get two steps with their KPI provider infos. The service
 * should ask the single provider once for i-a and i-b and map the figures to the step ids. A range
 * kept in local storage must be used without any request.
 */
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Service.Search.Client;
using Evvitor.Tests.Search;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Graphics;

/// <summary>
/// LiveDataService over the real search client, Refit live data client and Fluxor store, with HTTP answered by stubs:
/// which KPI of a step is asked for, one request per provider, and the figures mapped back to the steps.
/// </summary>
public class LiveDataServiceTests : BunitContext
{
    /// <summary>
    /// Every KPI in the stubbed steps names this one provider, so all instance ids go out in a
    /// single request.
    /// </summary>
    private const string Provider = "5160A9CE-DC16-4D4D-A0CD-00C9AD4B1918";
    private static readonly Guid Process = Guid.NewGuid(), StepA = Guid.NewGuid(), StepB = Guid.NewGuid();
    /// <summary>
    /// Step A lists SubKpi and then KpiA; step B lists only KpiB.
    /// </summary>
    private static readonly Guid SubKpi = Guid.NewGuid(), KpiA = Guid.NewGuid(), KpiB = Guid.NewGuid();

    /// <summary>
    /// Filters in the order the search requests were made.
    /// </summary>
    private readonly List<string> _searchFilters = [];
    /// <summary>
    /// Set by CreateService; the tests read its recorded requests.
    /// </summary>
    private StubHandler _liveData = null!;

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task LoadLiveData_AsksEachProviderOnceForTheStepsMainKpis_AndMapsTheFiguresToTheSteps(bool providerAnswers)
    {
        var service = await CreateService(providerAnswers);
        var forElement = new LiveDataInfoForElement();
        var user = Services.GetRequiredService<IStateSelection<GlobalState, UserDto>>();
        // Each selection must be bound with Select before the service reads it.
        user.Select(s => s.UserInfo);
        var range = Services.GetRequiredService<IStateSelection<GlobalState, LiveDataInfo>>();
        range.Select(s => s.LiveDataInfo);

        // Under a culture with another calendar the range still goes out in Gregorian years, and in UTC
        // away from UTC (the tests' run settings set the time zone).
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The th-TH culture uses the Thai Buddhist calendar by default. The culture is switched
        // only around the call so that the range formatting is exercised under it.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("th-TH");
        var json = await service.LoadLiveData(Process, forElement, user, range);
        System.Globalization.CultureInfo.CurrentCulture = culture;

        // The steps of the process with live data, then per step its KPIs until the first main one (no KPI above it).
        Assert.Contains($"element/VersionId eq '{Process.ToString().ToUpperInvariant()}'", _searchFilters[0]);
        // Four searches: one for the steps, then SubKpi (which has a KPI above it, so the service
        // goes on), KpiA (main, so it stops for step A), and KpiB for step B.
        Assert.Equal(4, _searchFilters.Count);
        var request = Assert.Single(_liveData.Requests);
        Assert.Equal($"http://host/api/graphics/{Provider}/liveData?storageId=tenant", request.Url);
        // i-sub is left out because it is a sub KPI; only each step's first main KPI is asked for.
        Assert.Equal(["i-a", "i-b"], JObject.Parse(request.Body)["kpiInstanceIds"]!.Select(x => (string)x!));
        // The end date must lie within five minutes before now in UTC. A Buddhist-era year or an
        // unconverted local time would fall outside that range.
        Assert.InRange(DateTime.UtcNow - (DateTime)JObject.Parse(request.Body)["endDate"]!, TimeSpan.Zero, TimeSpan.FromMinutes(5));
        Assert.Equal(providerAnswers, forElement.IsAvailable);
        Assert.True(forElement.LoadedAfterElementChanged);
        if (providerAnswers)
        {
            var figures = JArray.Parse(json);
            // The figures follow step order even though the provider answers i-b before i-a. The
            // sub KPI's 99 is dropped.
            Assert.Equal([StepA.ToString(), StepB.ToString()], figures.Select(f => (string)f["id"]!));
            Assert.Equal([3d, 5d], figures.Select(f => (double)f["value"]!));
        }
        else
        {
            // A failed provider answer yields an empty string and IsAvailable false.
            Assert.Equal(string.Empty, json);
        }
    }

    [Fact]
    public async Task LoadLiveData_FromTheRangeKeptInLocalStorage_HandsOnTheUnitAsText()
    {
        var service = await CreateService(true);
        // The range is kept as the journal header keeps it, and LoadLiveData reads it back for any key.
        await Services.GetRequiredService<ILocalStorageServiceForSpecificRange>().SetItemAsync("range",
            new List<LiveDataDto> { new() { Id = StepA.ToString(), Unit = "pcs", Value = 157 } }, DateTime.UtcNow.AddMinutes(15));
        // Every localStorage.getItem call returns exactly what setItem wrote, so the service reads
        // the stored range back under whatever key it uses.
        JSInterop.Setup<string>("localStorage.getItem", _ => true).SetResult((string)JSInterop.Invocations["localStorage.setItem"].Single().Arguments[1]!);
        var user = Services.GetRequiredService<IStateSelection<GlobalState, UserDto>>();
        user.Select(s => s.UserInfo);
        var range = Services.GetRequiredService<IStateSelection<GlobalState, LiveDataInfo>>();
        range.Select(s => s.LiveDataInfo);

        var json = await service.LoadLiveData(Process, new LiveDataInfoForElement(), user, range);

        Assert.Equal("pcs", (string)JArray.Parse(json).Single()["unit"]!);
        // The cached range is used as is, so no live data request goes out.
        Assert.Empty(_liveData.Requests);
    }

    private async Task<ILiveDataService> CreateService(bool providerAnswers)
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        var search = StubHandler.Register(request =>
        {
            // The search body is read synchronously to take its filter, which decides the answer
            // and is recorded for the assertions.
            var body = request.Content!.ReadAsStringAsync().Result;
            var filter = (string)JObject.Parse(body)["filter"]!;
            _searchFilters.Add(filter);
            // The KPI above step A's first KPI makes that one a sub KPI.
            return StubHandler.Json(filter.Contains("IsViewer eq true")
                ? $$$"""{"Values":[{"Document":{"RootPath":{{{(filter.Contains(SubKpi.ToString()) ? """[{"Type":"kPI"}]""" : "[]")}}}}}]}"""
                : $$$"""{"Values":[{{{Step(StepA, ("i-sub", SubKpi), ("i-a", KpiA))}}},{{{Step(StepB, ("i-b", KpiB))}}}]}""");
        });
        // A failing provider answers 500 with an empty array.
        _liveData = new StubHandler(_ => providerAnswers
            ? StubHandler.Json("""[{"id":"i-sub","value":99,"childKpis":[]},{"id":"i-b","value":5,"childKpis":[]},{"id":"i-a","value":3,"childKpis":[]}]""")
            : StubHandler.Json("[]", System.Net.HttpStatusCode.InternalServerError));
        var refit = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));

        Services.AddBlazoredLocalStorage();
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers)));
        Services.AddSingleton<ISearchService>(new SearchService(search.Services.GetRequiredService<ISearchClient>()));
        Services.AddSingleton(RestService.For<ILiveDataApi>(new HttpClient(_liveData) { BaseAddress = new("http://host/") }, refit));
        Services.AddScoped<ILocalStorageServiceForSpecificRange, LocalStorageServiceForSpecificRange>();
        Services.AddScoped<ILiveDataService, LiveDataService>();

        await Services.GetRequiredService<IStore>().InitializeAsync();
        var dispatcher = Services.GetRequiredService<IDispatcher>();
        dispatcher.Dispatch(new SetCompanyAction(new CompanyDto("demo", "Demo")));
        // The tenant set here is the storageId in the live data URL.
        dispatcher.Dispatch(new SetTenantIdAction("tenant"));
        return Services.GetRequiredService<ILiveDataService>();
    }

    /// <summary>
    /// LiveDataProviderInfos is serialized to a JSON string first and then embedded as a string
    /// value in the document.
    /// </summary>
    private static string Step(Guid containerId, params (string Instance, Guid Kpi)[] kpis) => JsonConvert.SerializeObject(new
    {
        Document = new
        {
            ContainerId = containerId,
            LiveDataProviderInfos = JsonConvert.SerializeObject(new { Values = kpis.Select(k => new { InstanceId = k.Instance, KpiContainerId = k.Kpi, LiveDataProviderId = Provider }) }),
        },
    });
}
