using System.Net;
using System.Text;
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.UI.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evvitor.Tests.Navigator;

/// <summary>
/// BackendAuthenticationStateProvider reading the user from api/user through a test HTTP handler.
/// </summary>
public class BackendAuthenticationStateProviderTests : BunitContext
{
    private sealed class UserRoute(Func<HttpResponseMessage> respond) : HttpMessageHandler
    {
        public List<string> Requests { get; } = [];

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add(request.RequestUri!.ToString());
            return Task.FromResult(respond());
        }
    }

    private static HttpResponseMessage Json(string json, HttpStatusCode status = HttpStatusCode.OK)
        => new(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };

    private BackendAuthenticationStateProvider Create(UserRoute route)
    {
        Services.AddBlazoredLocalStorage();
        return new BackendAuthenticationStateProvider(new HttpClient(route), Services.GetRequiredService<NavigationManager>(),
            NullLogger<BackendAuthenticationStateProvider>.Instance, Services.GetRequiredService<ILocalStorageService>());
    }

    [Fact]
    public async Task SignedInUser_TakesClaimsFromTheUserRoute_AndIsCached()
    {
        var route = new UserRoute(() => Json("""
            {"isAuthenticated":true,"nameClaimType":"name","roleClaimType":"role",
             "claims":[{"type":"name","value":"Ann Smith"},{"type":"role","value":"admin"},{"type":"sub","value":"u1"}]}
            """));
        var provider = Create(route);

        var first = (await provider.GetAuthenticationStateAsync()).User;
        var second = (await provider.GetAuthenticationStateAsync()).User;

        Assert.True(first.Identity!.IsAuthenticated);
        Assert.Equal("Ann Smith", first.Identity.Name);
        Assert.True(first.IsInRole("admin"));
        Assert.Equal("u1", first.FindFirst("sub")!.Value);
        Assert.Same(first, second);
        Assert.Equal(["http://localhost/api/user"], route.Requests);
    }

    [Theory]
    [InlineData(HttpStatusCode.OK, """{"isAuthenticated":false}""")]
    [InlineData(HttpStatusCode.Unauthorized, "")]
    [InlineData(HttpStatusCode.OK, "not json")]
    public async Task AnonymousOrFailedAnswer_IsUnauthenticated_AndAskedAgainNextTime(HttpStatusCode status, string body)
    {
        var route = new UserRoute(() => Json(body, status));
        var provider = Create(route);

        var first = (await provider.GetAuthenticationStateAsync()).User;
        var second = (await provider.GetAuthenticationStateAsync()).User;

        Assert.False(first.Identity!.IsAuthenticated);
        Assert.False(second.Identity!.IsAuthenticated);
        Assert.Equal(2, route.Requests.Count);
    }
}
