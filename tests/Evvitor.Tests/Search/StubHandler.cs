/*
 * A test HTTP handler that answers each request from the function given to its constructor and
 * records the method, URL and body of every request. Register builds a provider with null loggers,
 * the handler as a singleton and the transient search client over it and BaseUrl. It returns both,
 * so tests can resolve clients and inspect what was sent.
 */
using System.Net;
using System.Text;
using Evvitor.Service.Search.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evvitor.Tests.Search;

/// <summary>
/// Answers the search client's HTTP requests from a function and records them, and registers the
/// client over it as the Navigator does.
/// </summary>
public sealed class StubHandler(Func<HttpRequestMessage, HttpResponseMessage> respond) : HttpMessageHandler
{
    public const string BaseUrl = "http://host/api/search";

    public List<(HttpMethod Method, string Url, string Body)> Requests { get; } = [];

    public static HttpResponseMessage Json(string json, HttpStatusCode status = HttpStatusCode.OK)
        => new(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };

    public static (IServiceProvider Services, StubHandler Handler) Register(Func<HttpRequestMessage, HttpResponseMessage> respond)
    {
        var handler = new StubHandler(respond);
        var services = new ServiceCollection()
            .AddSingleton(typeof(ILogger<>), typeof(NullLogger<>))
            .AddSingleton(handler)
            .AddTransientSearchClient<StubHandler>(BaseUrl)
            .BuildServiceProvider();
        return (services, handler);
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The body is read before respond runs; a request without content is recorded with a null
        // body.
        var body = request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
        // The lock keeps requests sent in parallel from adding to the list at the same time.
        lock (Requests)
        {
            Requests.Add((request.Method, request.RequestUri!.ToString(), body));
        }
        var response = respond(request);
        // Sets RequestMessage so code reading the response can reach the request it answered.
        response.RequestMessage = request;
        return response;
    }
}
