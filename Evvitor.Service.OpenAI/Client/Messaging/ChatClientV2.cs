using System.Net.Http.Json;
using System.Text.Json;
using Evvitor.Service.OpenAI.Responses;
using Evvitor.Service.OpenAI.Shared.Model.Chat;

namespace Evvitor.Service.OpenAI.Client.Messaging;

/// <summary>
/// The chat client over plain HTTP and JSON (System.Text.Json web defaults: camelCase, enums as
/// names). Its one route, relative to the base address given to AddOpenAIChatClientV2 (e.g.
/// <c>/api/openai</c>):
/// <list type="bullet">
/// <item><c>POST chat</c>: body a <see cref="ChatRequestV2"/>; answer 200 with content type
/// <c>application/x-ndjson</c>, streamed as it is produced, one <see cref="ChatStreamResponse"/> per
/// line: first <c>{"citations":[...]}</c>, then <c>{"part":"..."}</c> lines, last
/// <c>{"finished":{"message":"...","intents":[...]}}</c>.</item>
/// </list>
/// HTTP holds no connection between answers: a session is only the means to drop a running answer
/// on <see cref="StopAsync"/>, and there is nothing to reconnect.
/// </summary>
internal sealed class ChatClientV2 : IChatClientV2
{
    private readonly HttpClient _httpClient;
    private CancellationTokenSource _session;

    public ChatClientV2(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public event EventHandler<IReadOnlyCollection<ChatElementRef>> ChatMessageCitationsReceived;

    public event EventHandler<ChatResponseV2> ChatMessageFinishedReceived;

    public event EventHandler<string> ChatMessagePartReceived;

    public event EventHandler ChatMessageStartReceived;

    /// <summary>
    /// Raised when an answer breaks off: the request failed, the status was not a success, or a
    /// line could not be read.
    /// </summary>
    public event EventHandler ConnectionClosed;

    /// <summary>
    /// Never raised: there is no connection to regain.
    /// </summary>
    public event EventHandler ConnectionReconnected { add { } remove { } }

    /// <summary>
    /// Never raised: there is no connection to regain.
    /// </summary>
    public event EventHandler ConnectionReconnecting { add { } remove { } }

    public bool IsActive { get; private set; }

    public async Task SendChatMessageAsync(ChatRequestV2 request)
    {
        await StartAsync();
        CancellationToken token = _session.Token;
        IsActive = true;
        try
        {
            using HttpRequestMessage message = new(HttpMethod.Post, "chat") { Content = JsonContent.Create(request) };
            using HttpResponseMessage response =
                await _httpClient.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token);
            response.EnsureSuccessStatusCode();
            ChatMessageStartReceived?.Invoke(this, EventArgs.Empty);

            using StreamReader reader = new(await response.Content.ReadAsStreamAsync(token));
            while (await reader.ReadLineAsync(token) is { } line)
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                ChatStreamResponse frame = JsonSerializer.Deserialize<ChatStreamResponse>(line, JsonSerializerOptions.Web);
                if (frame.Citations is not null)
                {
                    ChatMessageCitationsReceived?.Invoke(this, frame.Citations);
                }

                if (frame.Part is not null)
                {
                    ChatMessagePartReceived?.Invoke(this, frame.Part);
                }

                if (frame.Finished is not null)
                {
                    // Cleared first so the render the finished answer triggers shows the input as free.
                    IsActive = false;
                    ChatMessageFinishedReceived?.Invoke(this, frame.Finished);
                }
            }
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            // Stopped on purpose: not a broken connection.
        }
        catch (Exception e) when (e is HttpRequestException or IOException or JsonException)
        {
            ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }
        finally
        {
            IsActive = false;
        }
    }

    public Task StartAsync()
    {
        _session ??= new CancellationTokenSource();
        return Task.CompletedTask;
    }

    public async Task StopAsync()
    {
        if (_session is null)
        {
            return;
        }

        await _session.CancelAsync();
        _session.Dispose();
        _session = null;
    }
}
