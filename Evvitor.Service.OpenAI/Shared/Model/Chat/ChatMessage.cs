namespace Evvitor.Service.OpenAI.Shared.Model.Chat;

/// <summary>
/// One message of a conversation: its Markdown text and who wrote it.
/// </summary>
public sealed class ChatMessage
{
    public string Content { get; set; }

    public ChatRole Role { get; set; }
}
