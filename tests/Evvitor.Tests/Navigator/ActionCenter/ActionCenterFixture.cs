using System.Net;
using System.Reflection;
using System.Text;
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.ActionCenter;

/// <summary>
/// A bunit context wired as the Navigator's Program.cs wires the action center and the request modal: the global and
/// action modal stores, the real Refit clients (Json.NET, camelCase) over a recording handler, localizer, local storage.
/// </summary>
public abstract class ActionCenterFixture : BunitContext, IAsyncLifetime
{
    protected const string Anna = "BDD640FB-0667-4AD1-9C80-317FA3B1799D";
    protected const string Ben = "23B8C1E9-3924-46DE-BEB1-3B9046685257";

    /// <summary>The requests sent: method, path and query, body.</summary>
    protected List<(string Method, string Url, string Body)> Requests { get; } = [];

    /// <summary>Answers a request by its path; 404 when it gives null.</summary>
    protected Func<HttpRequestMessage, string?> Answer { get; set; } = _ => null;

    protected ActionCenterFixture()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddLocalization();
        Services.AddBlazoredLocalStorage();
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers), typeof(ActionModalState), typeof(ActionModalReducers)));
        Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>();
        Services.ConfigureToolTipComponents();
        Services.AddSingleton(DispatchProxy.Create<INavigationService, Unused>());
        var http = new HttpClient(new Route(this)) { BaseAddress = new Uri("http://host/") };
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        Services.AddSingleton(RestService.For<ISearchApi>(http, settings))
            .AddSingleton(RestService.For<IServiceBusApi>(http, settings))
            .AddSingleton(RestService.For<INavigatorApi>(http, settings));
    }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    /// <summary>The popper service is only asynchronously disposable.</summary>
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    /// <summary>Starts the store with Anna Schmidt signed in to company demo, storage t1.</summary>
    protected async Task SignIn()
    {
        var store = Services.GetRequiredService<IStore>();
        await store.InitializeAsync();
        var dispatcher = Services.GetRequiredService<IDispatcher>();
        dispatcher.Dispatch(new SetCompanyAction(new CompanyDto("demo", "Demo")));
        dispatcher.Dispatch(new SetUserInfoAction(new UserDto
        {
            Id = Anna, FirstName = "Anna", LastName = "Schmidt",
            CurrentStorage = new StorageDto { Id = "t1", ProductEnvironmentId = "env" },
        }));
    }

    protected static string Users(params (string Id, string Name)[] users) =>
        "{\"facets\":{\"ParticipantsFacet\":[" + string.Join(',', users.Select(u =>
            "{\"count\":1,\"value\":" + Newtonsoft.Json.JsonConvert.SerializeObject($"{{\"Name\":\"{u.Name}\",\"UserId\":\"{u.Id}\"}}") + "}")) + "]},\"values\":[]}";

    /// <summary>No call of the navigation service is on these paths.</summary>
    public class Unused : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => throw new NotSupportedException(targetMethod?.Name);
    }

    private sealed class Route(ActionCenterFixture test) : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content is null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            lock (test.Requests) test.Requests.Add((request.Method.Method, request.RequestUri!.PathAndQuery, body));
            return test.Answer(request) is { } json
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") }
                : new HttpResponseMessage(HttpStatusCode.NotFound);
        }
    }
}
