/*
 * Tests the backend authentication state provider over a stubbed HTTP handler. A signed-in answer
 * from the user route becomes a principal that uses the name and role claim types the answer
 * names, and later calls reuse it without another request. An anonymous, unauthorized or
 * unparseable answer gives an unauthenticated user, and the provider asks again on the next call.
 * Each test builds its provider through Create.
 */
using System.Net;
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.UI.Authentication;
using Evvitor.Tests.Search;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evvitor.Tests.Navigator;

/// <summary>
/// BackendAuthenticationStateProvider reading the user from api/user through a test HTTP handler.
/// </summary>
public class BackendAuthenticationStateProviderTests : BunitContext
{
    private BackendAuthenticationStateProvider Create(StubHandler route)
    {
        Services.AddBlazoredLocalStorage();
        return new BackendAuthenticationStateProvider(new HttpClient(route), Services.GetRequiredService<NavigationManager>(),
            NullLogger<BackendAuthenticationStateProvider>.Instance, Services.GetRequiredService<ILocalStorageService>());
    }

    [Fact]
    public async Task SignedInUser_TakesClaimsFromTheUserRoute_AndIsCached()
    {
        // The answer names "name" and "role" as its claim types, so Identity.Name reads the name
        // claim and IsInRole checks the role claim. The "sub" claim passes through unchanged.
        var route = new StubHandler(_ => StubHandler.Json("""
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
        // The same instance on the second call, together with only one recorded request, shows
        // that the signed-in principal is cached.
        Assert.Same(first, second);
        Assert.Equal(["http://localhost/api/user"], route.Requests.Select(r => r.Url));
    }

    /// <summary>
    /// The rows are an explicit isAuthenticated false, a 401 with an empty body, and a 200 whose
    /// body is not JSON. Each must end unauthenticated.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.OK, """{"isAuthenticated":false}""")]
    [InlineData(HttpStatusCode.Unauthorized, "")]
    [InlineData(HttpStatusCode.OK, "not json")]
    public async Task AnonymousOrFailedAnswer_IsUnauthenticated_AndAskedAgainNextTime(HttpStatusCode status, string body)
    {
        var route = new StubHandler(_ => StubHandler.Json(body, status));
        var provider = Create(route);

        var first = (await provider.GetAuthenticationStateAsync()).User;
        var second = (await provider.GetAuthenticationStateAsync()).User;

        Assert.False(first.Identity!.IsAuthenticated);
        Assert.False(second.Identity!.IsAuthenticated);
        // Two requests show that unauthenticated or failed answers are not cached.
        Assert.Equal(2, route.Requests.Count);
    }
}
