using Evvitor.Service.OpenAI.Shared.Model.Chat;

namespace Evvitor.Service.OpenAI.Responses;

/// <summary>
/// One line of the streamed answer to a chat request. A line sets one of its properties: the
/// citations of the answer, the next part of its text, or the finished answer.
/// </summary>
public sealed class ChatStreamResponse
{
    public IReadOnlyCollection<ChatElementRef> Citations { get; set; }

    public ChatResponseV2 Finished { get; set; }

    public string Part { get; set; }
}
