using System.Net;
using Bunit;
using Evvitor.App.Navigator.UI;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.Tests.Search;
using Evvitor.App.Navigator.UI.Authentication;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Http;

namespace Evvitor.Tests.Navigator;

/// <summary>
/// The start: the services as Program wires them, the root component and its layouts, against a test backend that
/// answers the sign-in and company routes and the search for one process, and nothing else.
/// </summary>
[Collection(nameof(StartTests))]
public class StartTests : BunitContext, IAsyncLifetime
{
    private const string Storage = "3f9c2b71-5d0e-4a8b-9c64-1e7f2a9d4b30";

    private static readonly string User = $$"""
        {"isAuthenticated":true,"nameClaimType":"name","roleClaimType":"role","claims":[{"type":"name","value":"Anna Schmidt"}],
         "id":"u1","fullName":"Anna Schmidt","givenName":"Anna","familyName":"Schmidt","role":2,
         "storages":[{"id":"{{Storage}}","name":"Demo portal","featureFlags":[]}]}
        """;

    private static readonly Guid Process = Guid.Parse("B3C12F40-667F-551F-92EA-2121CF868DE0");

    private static HttpResponseMessage Backend(HttpRequestMessage request, bool signedIn) => request.RequestUri!.AbsolutePath switch
    {
        "/api/search/Elements" when request.Content!.ReadAsStringAsync().Result.Contains(Process.ToString()) =>
            StubHandler.Json($$$"""{"totalCount":1,"values":[{"document":{"name":"Incident Management","type":"mainProcess","versionId":"{{{Process}}}"}}]}"""),
        "/api/user" or "/api/user/profileInfo" => StubHandler.Json(signedIn ? User : """{"isAuthenticated":false}"""),
        "/api/settings" or "/api/configuration" => StubHandler.Json("{}"),
        "/api/company/CompanyInfo" => StubHandler.Json("""{"id":"demo","companyShortName":"demo","name":"Demo Industries"}"""),
        "/api/company/EvvitorStorages" => StubHandler.Json($$"""[{"id":"{{Storage}}","name":"Demo portal","featureFlags":[]}]"""),
        _ => new HttpResponseMessage(HttpStatusCode.NotFound),
    };

    private IRenderedComponent<Evvitor.App.Navigator.UI.App> Start(bool signedIn, string page = "")
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        // bUnit's placeholders for HTTP, sign-in and authorisation give way to the app's own.
        Services.RemoveAll<HttpClient>();
        Services.RemoveAll<AuthenticationStateProvider>();
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Program.ConfigureServices(Services, "http://localhost/");
        Services.ConfigureAll<HttpClientFactoryOptions>(options =>
            options.HttpMessageHandlerBuilderActions.Add(handlers => handlers.PrimaryHandler = new StubHandler(request => Backend(request, signedIn))));
        // The page is open before the app starts, as in the browser.
        Services.GetRequiredService<NavigationManager>().NavigateTo($"/demo/{Storage}{page}");
        Services.GetRequiredService<ICustomScopeHolder>().CreateScope();
        Services.GetRequiredService<ICultureService>().InitializeDefaultCulture();
        return Render<Evvitor.App.Navigator.UI.App>();
    }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    // Some of the app's services dispose only asynchronously.
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    [Fact]
    public void SignedInUser_GetsMainLayoutWithTheUserMenu()
    {
        var app = Start(signedIn: true);

        app.WaitForAssertion(() => Assert.Contains("Anna Schmidt", app.Find("div.page").TextContent), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void SignedOutUser_IsSentToTheLogin()
    {
        var app = Start(signedIn: false);
        var navigation = Services.GetRequiredService<NavigationManager>();

        app.WaitForAssertion(() => Assert.Contains("api/account/login", navigation.Uri), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void KeptUserEqualToTheServers_StillGetsItsStorageChosen()
    {
        // A full-screen page keeps the user as the server sent it, so the next start finds nothing new to store.
        var kept = Newtonsoft.Json.JsonConvert.DeserializeObject<Evvitor.App.Navigator.Models.DataTransferObjects.UserDto>(User);
        JSInterop.Setup<string>("localStorage.getItem", "navigator-globalsettings.demo.user").SetResult(System.Text.Json.JsonSerializer.Serialize(kept));
        var app = Start(signedIn: true);

        app.WaitForAssertion(() => Assert.Equal(Storage, Services.GetRequiredService<IState<GlobalState>>().Value.UserInfo?.CurrentStorage?.Id), TimeSpan.FromSeconds(10));
    }

    [Theory]
    [InlineData("cockpitJourney")]
    [InlineData("cockpitJourney2")]
    [InlineData("cockpitJourney3")]
    [InlineData("orchestration")]
    public void JourneyRoute_ShowsItsProcessAndLeadsBackToTheJournal(string route)
    {
        var app = Start(signedIn: true, $"/{route}/{Process}");
        var navigation = Services.GetRequiredService<NavigationManager>();

        app.WaitForAssertion(() => Assert.Contains("Incident Management", app.Find("header").TextContent), TimeSpan.FromSeconds(10));
        app.FindAll("button").Last(b => b.TextContent.Contains("Back to journal")).Click();

        app.WaitForAssertion(() => Assert.EndsWith($"/demo/{Storage}/journal/{Process}", navigation.Uri, StringComparison.OrdinalIgnoreCase));
    }

    [Fact]
    public void UnknownJournal_ShowsTheNotFoundPageOfItsTenant()
    {
        var app = Start(signedIn: true, "/journal/00000000-1111-2222-3333-444444444444");

        // The not-found route keeps the tenant, so the page and the state stay in the storage.
        app.WaitForAssertion(() => Assert.Equal(Storage, app.FindComponent<Error>().Instance.TenantId), TimeSpan.FromSeconds(10));
    }
}

/// <summary>The start sets the process's default culture, so no other test runs beside it.</summary>
[CollectionDefinition(nameof(StartTests), DisableParallelization = true)]
public class StartCollection;
