using System.Net;
using System.Security.Claims;
using System.Text;
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.Home;

/// <summary>
/// The home page's services as Program.cs joins them: the real WidgetService, NavigationService and the Refit
/// widgets and search clients (Newtonsoft, camelCase) over a stub handler, Fluxor with the global and home
/// features, local storage over bunit's JS interop, and a signed-in user with the "sub" claim "u1".
/// </summary>
public abstract class HomeFixture : BunitContext
{
    protected static readonly ApplicationContext Context = new(new CompanyDto("demo", "Demo"), new StorageDto { Id = "t1" }, new UserDto());

    /// <summary>Every request the clients sent, with its body.</summary>
    protected readonly List<(HttpRequestMessage Request, string Body)> Sent = [];

    /// <summary>Answers a request: status and JSON body.</summary>
    protected Func<HttpRequestMessage, string, Task<(HttpStatusCode, string)>> Answer = (_, _) => Task.FromResult((HttpStatusCode.NotFound, ""));

    protected HomeFixture()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        AddAuthorization().SetAuthorized("Anna Schmidt").SetClaims(new Claim("sub", "u1"));
        var http = new HttpClient(new StubHandler(this)) { BaseAddress = new Uri("http://localhost/") };
        var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
        Services.AddSingleton(RestService.For<IWidgetsApi>(http, settings));
        Services.AddSingleton(RestService.For<ISearchApi>(http, settings));
        Services.AddBlazoredLocalStorage();
        Services.AddLocalization();
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers), typeof(HomePageState), typeof(HomePageReducers)));
        Services.AddScoped<IWidgetService, WidgetService>();
        Services.AddScoped<IDateService, DateService>();
        Services.AddScoped<IFeatureService, FeatureService>();
        Services.AddScoped<INavigationService, NavigationService>();
    }

    /// <summary>Lets local storage hold a widget configuration of the signed-in user (WidgetService's key).</summary>
    protected void StoreLocally<T>(string widgetType, T configuration)
        => JSInterop.Setup<string>("localStorage.getItem", $"u1.navigator-configuration.t1.home.{widgetType}")
            .SetResult(System.Text.Json.JsonSerializer.Serialize(configuration));

    private sealed class StubHandler(HomeFixture fixture) : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content is null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            lock (fixture.Sent)
            {
                fixture.Sent.Add((request, body));
            }

            var (status, json) = await fixture.Answer(request, body);
            var response = new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json"), RequestMessage = request };
            // A created resource (an uploaded image) is named in Location too, as the backend does.
            if (status == HttpStatusCode.Created)
            {
                response.Headers.Location = new Uri(json.Trim('"'));
            }

            return response;
        }
    }
}
