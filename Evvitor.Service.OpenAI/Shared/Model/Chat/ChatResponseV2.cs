namespace Evvitor.Service.OpenAI.Shared.Model.Chat;

/// <summary>
/// A finished answer: its whole Markdown text, in which "[docN]" marks the N-th citation, and the
/// follow-up questions suggested to the user.
/// </summary>
public sealed class ChatResponseV2
{
    public IReadOnlyCollection<string> Intents { get; set; }

    public string Message { get; set; }
}
