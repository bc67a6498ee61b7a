/*
 * Exercises the search client and the element search, both resolved from a provider built by
 * StubHandler.Register, so every request runs through a recording stub with a fixed base URL.
 * Tests read the recorded requests to check URLs, methods and JSON bodies, and check each Result's
 * Success, StatusCode, Error and Content. In some cases the stub throws on any request. Those
 * cases, together with an empty request list, show that the argument checks fail before anything
 * is sent.
 */
using System.Globalization;
using System.Net;
using System.Text.Json;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Service.Search.Client;
using Evvitor.Service.Search.Models.Documents;
using Evvitor.Service.Search.Models.Search;
using Microsoft.Extensions.DependencyInjection;

namespace Evvitor.Tests.Search;

/// <summary>
/// The search client registered with AddTransientSearchClient, over a stub HTTP handler.
/// </summary>
public class SearchClientTests
{
    /// <summary>
    /// Returns the client together with the handler it sends through, so a test can inspect the
    /// recorded requests.
    /// </summary>
    private static (ISearchClient Client, StubHandler Handler) Create(Func<HttpRequestMessage, HttpResponseMessage> respond)
    {
        var (services, handler) = StubHandler.Register(respond);
        return (services.GetRequiredService<ISearchClient>(), handler);
    }

    [Fact]
    public async Task GetSearchResultAsync_PostsTheSelectionOfTheResultTypeAndReturnsItsDocuments()
    {
        // The response uses the TotalCount and Values/Document shape that the client reads into
        // result.Content.
        var (client, handler) = Create(_ => StubHandler.Json("""{"TotalCount":1,"Values":[{"Document":{"Name":"Pump","Version":"2"}}]}"""));

        var result = await client.GetSearchResultAsync<EvvitorVersion>(new EvvitorSearchOptions { CompanyId = "c", Tenant = "t", SearchText = "pump" });

        Assert.True(result.Success);
        Assert.Equal(HttpStatusCode.OK, result.StatusCode);
        Assert.Equal("Pump", result.Content.Values.Single().Document.Name);
        var request = Assert.Single(handler.Requests);
        Assert.Equal((HttpMethod.Post, "http://host/api/search/search"), (request.Method, request.Url));
        var body = JsonDocument.Parse(request.Body).RootElement;
        // The select list matches the requested document type, EvvitorVersion here, joined with
        // semicolons.
        Assert.Equal("Name;Permalink;State;StateName;ValidFrom;Version;VersionId", body.GetProperty("select").GetString());
        Assert.Equal("pump", body.GetProperty("searchText").GetString());
    }

    [Theory]
    [InlineData(HttpStatusCode.InternalServerError, "{}")]
    [InlineData(HttpStatusCode.NotFound, "")]
    [InlineData(HttpStatusCode.OK, "null")]
    public async Task GetDocumentAsync_FailsOnAnErrorStatusOrANullBody(HttpStatusCode status, string body)
    {
        // The three rows are a server error, a not found with an empty body, and an OK whose JSON
        // body is null.
        var (client, handler) = Create(_ => StubHandler.Json(body, status));

        var result = await client.GetDocumentAsync("c", "t", "key", new DocumentsOptions());

        Assert.False(result.Success);
        Assert.Null(result.Content);
        Assert.Equal(status, result.StatusCode);
        // Only an error status brings Error text; the OK with a null body fails without any.
        Assert.Equal(status != HttpStatusCode.OK, result.Error is not null);
        Assert.Equal("http://host/api/search/c/t/document/key", Assert.Single(handler.Requests).Url);
    }

    /// <summary>
    /// Each row pairs the expected error text with a call that leaves out or blanks one argument.
    /// Fail reduces each typed Result to its Success and Error, so all rows share one delegate
    /// type.
    /// </summary>
    public static TheoryData<string, Func<ISearchClient, Task<(bool Success, string Error)>>> OptionChecks => new()
    {
        { "The options has a default value.", async c => Fail(await c.GetSearchResultAsync(null)) },
        { "The options has a default value.", async c => Fail(await c.GetUsersSearchResultAsync(null)) },
        { "The company identifier was null or contains only whitespaces.", async c => Fail(await c.GetDocumentAsync("", "t", "k", null)) },
        { "The tenant identifier was null or contains only whitespaces.", async c => Fail(await c.GetDocumentAsync("c", null, "k", null)) },
        { "The surrogateKey identifier was null or contains only whitespaces.", async c => Fail(await c.GetDocumentAsync("c", "t", "", null)) },
        { "The element type was null or contains only whitespaces.", async c => Fail(await c.GetViewConfiguration("c", "t", "", 1033, true)) },
        { "The lcid was 0.", async c => Fail(await c.GetViewConfiguration("c", "t", "process", 0, true)) },
    };

    private static (bool, string) Fail<T>(Result<T> result) => (result.Success, result.Error);

    [Theory]
    [MemberData(nameof(OptionChecks))]
    public async Task Calls_WithMissingOptions_FailBeforeAnyRequest(string error, Func<ISearchClient, Task<(bool Success, string Error)>> call)
    {
        // The stub throws on any request, and the test also asserts the request list stays empty.
        var (client, handler) = Create(_ => throw new InvalidOperationException("no request expected"));

        var (success, message) = await call(client);

        Assert.False(success);
        Assert.Equal(error, message);
        Assert.Empty(handler.Requests);
    }

    [Theory]
    [InlineData("c", "t", "k", "svg", "http://host/api/search/c/t/document/k/file/CompressedEditorSvg.svg")]
    [InlineData(" ", "t", "k", "svg", null)]
    [InlineData("c", "t", "k", "", null)]
    public void GetFileDownloadUrl_BuildsTheUrlOrNullForABlankPart(string company, string tenant, string key, string extension, string expected)
    {
        var (client, _) = Create(_ => throw new InvalidOperationException("no request expected"));

        Assert.Equal(expected, client.GetFileDownloadUrl(company, tenant, key, FileField.CompressedEditorSvg, extension));
    }

    [Theory]
    [InlineData(true, true, 1033, true)]
    [InlineData(false, false, 1031, null)]
    public async Task GetCulturesAsync_GroupsByConfigCultureAndChoosesTheDefault(bool englishFlagged, bool storageFound, int expectedDefault, bool? germanMandatory)
    {
        // Four culture documents. Two share config culture 1031 with different Lcids, and one has
        // config culture 1033. The last has no config culture and is expected to be left out,
        // leaving two cultures.
        var cultures = $$$"""
            {"TotalCount":4,"Values":[
              {"Document":{"ConfigCultureLcid":1031,"Lcid":1031,"Name":"Deutsch"}},
              {"Document":{"ConfigCultureLcid":1031,"Lcid":1033,"Name":"German","Description":"de"}},
              {"Document":{"ConfigCultureLcid":1033,"Lcid":1033,"Name":"English","IsDefaultCulture":{{{(englishFlagged ? "true" : "false")}}}}},
              {"Document":{"Lcid":1036,"Name":"without a config culture"}}]}
            """;
        // Paths ending in T_storageInfo get either storage info, whose Data holds the mandatory
        // cultures as a JSON string, or a 404; every other request gets the culture list.
        var (client, handler) = Create(request => request.RequestUri!.AbsolutePath.EndsWith("/T_storageInfo")
            ? storageFound ? StubHandler.Json("""{"Data":"{\"MandatoryCultures\":[1031]}"}""") : StubHandler.Json("{}", HttpStatusCode.NotFound)
            : StubHandler.Json(cultures));

        var result = await client.GetCulturesAsync("c", "t");

        Assert.True(result.Success);
        var german = result.Content.Single(x => x.Lcid == 1031);
        var english = result.Content.Single(x => x.Lcid == 1033);
        Assert.Equal(2, result.Content.Count);
        // The names of the 1031 group are keyed by each document's own Lcid; the description
        // missing on the 1031 document reads as empty.
        Assert.Equal(new Dictionary<int, string> { [1031] = "Deutsch", [1033] = "German" }, german.Names);
        Assert.Equal("", german.GetDescription(1031));
        // With the flag on the 1033 document that culture is the default; with the flag off, the
        // test expects 1031 to become the default.
        Assert.Equal(expectedDefault == 1031, german.IsDefaultCulture);
        Assert.Equal(expectedDefault == 1033, english.IsDefaultCulture);
        // With storage info found, 1031 is mandatory and 1033 is not; with a 404 both stay null.
        Assert.Equal(germanMandatory, german.IsMandatory);
        Assert.Equal(germanMandatory.HasValue ? false : null, english.IsMandatory);
        Assert.Equal(expectedDefault == 1033 ? "English" : "", english.GetName(1031));
        // One request for the cultures and one for the storage info.
        Assert.Equal(2, handler.Requests.Count);
    }

    [Fact]
    public async Task GetCulturesAsync_FailsWithoutCultureDocuments()
    {
        // An empty Values list makes the call fail even though the status is OK.
        var (client, _) = Create(_ => StubHandler.Json("""{"TotalCount":0,"Values":[]}"""));

        var result = await client.GetCulturesAsync("c", "t");

        Assert.False(result.Success);
        Assert.Equal(HttpStatusCode.OK, result.StatusCode);
    }

    [Fact]
    public async Task ElementSearch_SearchesNamesByPrefixWithinTheTypes()
    {
        var containerId = Guid.NewGuid();
        var (services, handler) = StubHandler.Register(_ => StubHandler.Json($$$"""{"Values":[{"Document":{"ContainerId":"{{{containerId}}}","Name":"Pump"}}]}"""));
        var search = services.GetRequiredService<IAsyncElementSearch>();

        var elements = await search.SearchAsync("c", Guid.Empty, CultureInfo.GetCultureInfo(1033), "pum", "process", "o'x");

        Assert.Equal(containerId, Assert.Single(elements).ContainerId);
        var body = JsonDocument.Parse(Assert.Single(handler.Requests).Body).RootElement;
        // The text gets a trailing * for a prefix search. The types go into one search.in over
        // Type with the quote in o'x doubled, and a size of 10 is sent.
        Assert.Equal("pum*", body.GetProperty("searchText").GetString());
        Assert.Equal("search.in(Type,'process,o''x',',')", body.GetProperty("filter").GetString());
        Assert.Equal(10, body.GetProperty("size").GetInt32());
    }
}
