using Evvitor.Service.OpenAI.Shared.Model.Chat;

namespace Evvitor.Service.OpenAI.Client.Messaging;

/// <summary>
/// Sends questions to the chat service and reports its answer as it arrives: start, citations,
/// parts of the text, then the finished answer.
/// </summary>
public interface IChatClientV2
{
    event EventHandler<IReadOnlyCollection<ChatElementRef>> ChatMessageCitationsReceived;

    event EventHandler<ChatResponseV2> ChatMessageFinishedReceived;

    event EventHandler<string> ChatMessagePartReceived;

    event EventHandler ChatMessageStartReceived;

    event EventHandler ConnectionClosed;

    event EventHandler ConnectionReconnected;

    event EventHandler ConnectionReconnecting;

    /// <summary>
    /// True while an answer is being received.
    /// </summary>
    bool IsActive { get; }

    /// <summary>
    /// Sends the request; the answer comes through the events. Failures are reported through
    /// ConnectionClosed, never thrown.
    /// </summary>
    Task SendChatMessageAsync(ChatRequestV2 request);

    Task StartAsync();

    /// <summary>
    /// Ends the session and drops an answer still being received.
    /// </summary>
    Task StopAsync();
}
