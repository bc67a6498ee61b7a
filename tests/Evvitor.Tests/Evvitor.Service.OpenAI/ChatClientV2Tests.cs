/*
 * Runs the chat client against an in-memory handler that records the single request and answers
 * with a fixed NDJSON body. CreateClient registers the client with its base address, routes the
 * client's named HttpClient to that handler, and subscribes every event so that each one appends a
 * line to a list. The tests compare the recorded request and that list: the streamed lines come
 * back as events in arrival order, and a failed status yields only the closed event.
 */
using System.Net;
using System.Text;
using Evvitor.Service.OpenAI.Client;
using Evvitor.Service.OpenAI.Client.Messaging;
using Evvitor.Service.OpenAI.Shared.Model.Chat;
using Microsoft.Extensions.DependencyInjection;

namespace Evvitor.Tests.OpenAI;

/// <summary>
/// The chat client posts to {base}/chat and turns the streamed NDJSON lines into its events, in
/// order; a failed request is reported as ConnectionClosed.
/// </summary>
public class ChatClientV2Tests
{
    /// <summary>
    /// Each call overwrites Request, so after a test it holds the last request sent.
    /// </summary>
    private sealed class FakeServer(HttpStatusCode status, string body) : HttpMessageHandler
    {
        public string Request { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            // The request needs a body; the ! assumes every send carries content.
            Request = $"{request.Method} {request.RequestUri} {await request.Content!.ReadAsStringAsync(token)}";
            return new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/x-ndjson") };
        }
    }

    private static (IChatClientV2, List<string>) CreateClient(FakeServer server)
    {
        ServiceCollection services = new();
        services.AddOpenAIChatClientV2("http://host/api/openai");
        // Naming the client nameof(IChatClientV2) swaps the primary handler of the HttpClient the
        // chat client is expected to resolve, so no network call is made.
        services.AddHttpClient(nameof(IChatClientV2)).ConfigurePrimaryHttpMessageHandler(() => server);
        IChatClientV2 client = services.BuildServiceProvider().GetRequiredService<IChatClientV2>();
        List<string> events = [];
        // Each handler appends one tag and its payload, so the list records both order and
        // content.
        client.ChatMessageStartReceived += (_, _) => events.Add("start");
        client.ChatMessageCitationsReceived += (_, e) => events.Add("citations " + e.Single().Name);
        client.ChatMessagePartReceived += (_, e) => events.Add("part " + e);
        client.ChatMessageFinishedReceived += (_, e) => events.Add($"finished {e.Message} {e.Intents.Single()}");
        client.ConnectionClosed += (_, _) => events.Add("closed");
        return (client, events);
    }

    [Fact]
    public async Task SendChatMessageAsync_RaisesTheStreamedAnswerInOrder()
    {
        // Four JSON lines, with a blank line after the first part. The expected events show that
        // blank line skipped, and a start event ahead of citations although no line in the body
        // names one.
        FakeServer server = new(HttpStatusCode.OK,
            "{\"citations\":[{\"name\":\"Doc\",\"containerId\":\"c\",\"versionId\":\"v\"}]}\n{\"part\":\"Hi \"}\n\n" +
            "{\"part\":\"[doc1]\"}\n{\"finished\":{\"message\":\"Hi [doc1]\",\"intents\":[\"More?\"]}}\n");
        (IChatClientV2 client, List<string> events) = CreateClient(server);

        await client.SendChatMessageAsync(new ChatRequestV2
        {
            CompanyId = "co",
            StorageId = Guid.Empty,
            Messages = [new ChatMessage { Content = "Hi", Role = ChatRole.User }]
        });

        // The request goes to {base}/chat with camelCase property names. The role is written as
        // the string "User", and StorageId is included even when it is the empty GUID.
        Assert.Equal(
            "POST http://host/api/openai/chat {\"companyId\":\"co\",\"messages\":[{\"content\":\"Hi\",\"role\":\"User\"}]," +
            "\"storageId\":\"00000000-0000-0000-0000-000000000000\"}", server.Request);
        Assert.Equal(["start", "citations Doc", "part Hi ", "part [doc1]", "finished Hi [doc1] More?"], events);
        // Once the stream has ended, the client reports itself inactive.
        Assert.False(client.IsActive);
    }

    [Fact]
    public async Task SendChatMessageAsync_ReportsAFailedRequestAsClosed()
    {
        (IChatClientV2 client, List<string> events) = CreateClient(new FakeServer(HttpStatusCode.BadGateway, ""));

        // With 502 and an empty body, neither start nor any part is raised; only ConnectionClosed
        // fires.
        await client.SendChatMessageAsync(new ChatRequestV2 { Messages = [] });

        Assert.Equal(["closed"], events);
    }
}
